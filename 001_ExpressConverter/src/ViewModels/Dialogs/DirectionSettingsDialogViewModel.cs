/*
 * Shared by the source and target settings dialogs, this view model lets the user choose a
 * direction and, for an application, a database API and a database, all taken from
 * DirectionsManager. Choices cascade: a new Direction reloads the API list and picks its first
 * entry, which in turn reloads the database list and picks the default. OnDialogOpened replays
 * incoming DirectionSettings through the same setters, and OK packs the three current values into
 * a new DirectionSettings.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExpressConverter.ViewModels.Dialogs
{
    /// <summary>
    /// One side of a conversion: a direction and, for an application, its database API and
    /// database.
    /// </summary>
    public class DirectionSettings
    {
        public Direction Direction { get; set; }
        public DatabaseApi DatabaseApi { get; set; }
        /// <summary>
        /// Typed as Direction because the database choices come from the Direction list that
        /// DirectionsManager returns for an API.
        /// </summary>
        public Direction Database { get; set; }
    }

    /// <summary>
    /// Shared view model of the source and target settings dialogs. The current choice comes in
    /// and goes back under SettingsKey; Cancel returns no choice.
    /// </summary>
    public abstract class DirectionSettingsDialogViewModel : BindableBase, IDialogAware
    {
        public const string SettingsKey = "DirectionSettings";

        public IReadOnlyCollection<Direction> Directions => DirectionsManager.Directions;

        private Direction _direction;
        public Direction Direction
        {
            get { return _direction; }
            set
            {
                // An unchanged value returns early, so reselecting the same direction keeps the
                // chosen API and database.
                if (!SetProperty(ref _direction, value))
                    return;
                // Only an application has database APIs; the first one is preselected.
                DatabaseApis = value?.DirectionType == DirectionTypes.Application
                    ? DirectionsManager.GetDatabaseApiListByCommandName(value.CommandName)
                    : null;
                // Assigning DatabaseApi runs its setter and so reloads Databases and Database; for
                // a non-application direction it becomes null, which reloads them only if an API
                // was set before.
                DatabaseApi = DatabaseApis?.FirstOrDefault();
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        private IReadOnlyCollection<DatabaseApi> _databaseApis;
        public IReadOnlyCollection<DatabaseApi> DatabaseApis
        {
            get { return _databaseApis; }
            private set { SetProperty(ref _databaseApis, value); }
        }

        private DatabaseApi _databaseApi;
        public DatabaseApi DatabaseApi
        {
            get { return _databaseApi; }
            set
            {
                if (!SetProperty(ref _databaseApi, value))
                    return;
                Databases = DirectionsManager.GetDatabaseListByApiCommandName(value?.CommandName);
                // The API's default database wins; only without one is the first list entry
                // chosen, and with no list the database is null.
                Database = DirectionsManager.GetDefaultDatabaseByApiCommandName(value?.CommandName) ?? Databases?.FirstOrDefault();
            }
        }

        private IReadOnlyCollection<Direction> _databases;
        public IReadOnlyCollection<Direction> Databases
        {
            get { return _databases; }
            private set { SetProperty(ref _databases, value); }
        }

        private Direction _database;
        public Direction Database
        {
            get { return _database; }
            set { SetProperty(ref _database, value); }
        }

        public DelegateCommand OkCommand { get; }
        public DelegateCommand CancelCommand { get; }

        public abstract string Title { get; }

        public event Action<IDialogResult> RequestClose;

        protected DirectionSettingsDialogViewModel()
        {
            // OK stays disabled until a direction is chosen; the Direction setter asks the command
            // to re-query this.
            OkCommand = new DelegateCommand(Ok, () => Direction != null);
            CancelCommand = new DelegateCommand(() => RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel)));
        }

        public bool CanCloseDialog() => true;

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            if (parameters != null && parameters.TryGetValue(SettingsKey, out DirectionSettings settings) && settings != null)
            {
                Direction = settings.Direction;
                // Setting Direction first loads its API list and defaults; a null API or database
                // in the settings keeps those defaults rather than clearing them.
                DatabaseApi = settings.DatabaseApi ?? DatabaseApi;
                Database = settings.Database ?? Database;
            }
        }

        private void Ok()
        {
            var settings = new DirectionSettings { Direction = Direction, DatabaseApi = DatabaseApi, Database = Database };
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, new DialogParameters { { SettingsKey, settings } }));
        }
    }
}
