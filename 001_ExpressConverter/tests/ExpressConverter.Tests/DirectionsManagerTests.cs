using Xunit;

namespace ExpressConverter.Tests;

// Runs on the shipped Directions.xml and DatabaseAPI.xml.
public class DirectionsManagerTests
{
    [Theory]
    [InlineData(101, "Pro*C", DirectionTypes.Application)]
    [InlineData(2, "Microsoft SQL Server", DirectionTypes.Database)]
    public void GetDirectionByCode_FindsShippedDirection(int code, string visibleName, DirectionTypes type)
    {
        var direction = DirectionsManager.GetDirectionByCode(code);

        Assert.Equal(visibleName, direction.VisibleName);
        Assert.Equal(type, direction.DirectionType);
    }

    [Fact]
    public void GetDirectionByCode_UnknownOrMissingCode_IsNull()
    {
        Assert.Null(DirectionsManager.GetDirectionByCode(999));
        Assert.Null(DirectionsManager.GetDirectionByCode(null));
    }

    [Fact]
    public void MissingFolderName_FallsBackToCommandName()
    {
        Assert.Equal("ProCOBOL", DirectionsManager.GetDirectionByCode(102).FolderName);
    }

    [Theory]
    [InlineData("Microsoft SQL Server", "MSSQL")]
    [InlineData("Pro*C", "ProC")]
    [InlineData("Postgre", "PostgreSQL")]
    [InlineData("SAP HANA", "SAPHANA")]
    [InlineData("oracle", "Oracle")]
    public void GetDirectionByCommandName_NormalisesAndIgnoresCase(string name, string commandName)
    {
        Assert.Equal(commandName, DirectionsManager.GetDirectionByCommandName(name).CommandName);
    }

    [Theory]
    [InlineData("DB2", "IBM DB2 for LUW")]
    [InlineData("redshift", "Amazon Redshift")]
    [InlineData("Oracle", "Oracle")]
    public void NormalizeVisibleName_MapsShortForms(string name, string expected)
    {
        Assert.Equal(expected, DirectionsManager.NormalizeVisibleName(name));
    }

    [Theory]
    [InlineData("CSharp", "ADONET,ODBC")]
    [InlineData("Pro*C", "OCI")]
    public void GetDatabaseApiListByCommandName_IsSorted(string direction, string apis)
    {
        var list = DirectionsManager.GetDatabaseApiListByCommandName(direction);

        Assert.Equal(apis.Split(','), list.Select(a => a.CommandName));
    }

    [Theory]
    [InlineData("ODBC", "IBM DB2 for LUW,Microsoft SQL Server,MySQL,Oracle,PostgreSQL,SAP HANA,Sybase ASE")]
    [InlineData("JDBC", "IBM DB2 for LUW,MySQL,Oracle,PostgreSQL")]
    public void GetDatabaseListByApiCommandName_AllOrNamed_SortedByVisibleName(string api, string databases)
    {
        var list = DirectionsManager.GetDatabaseListByApiCommandName(api);

        Assert.Equal(databases.Split(','), list.Select(d => d.VisibleName));
    }

    [Theory]
    [InlineData("ODBC", "MSSQL")]
    [InlineData("ADONET", null)] // its default database is not in its list
    [InlineData("NoSuchApi", null)]
    public void GetDefaultDatabaseByApiCommandName_OnlyWhenInList(string api, string expected)
    {
        Assert.Equal(expected, DirectionsManager.GetDefaultDatabaseByApiCommandName(api)?.CommandName);
    }
}
