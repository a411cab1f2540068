// Stands in for Registrator.exe, the registration-key checker the installer's registration page
// runs. It is a licence check, so this stand-in never passes: it always answers "Registration failed".
using System;

namespace Registrator
{
    static class Program
    {
        static int Main(string[] args)
        {
            Console.WriteLine("Registration failed");
            return 1;
        }
    }
}
