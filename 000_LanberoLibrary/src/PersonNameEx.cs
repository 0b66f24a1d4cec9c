/*
 * A DICOM person name (PN, "Family^Given^Middle^Prefix^Suffix", groups split by '='), read into
 * its parts and formatted for display as "Family, Given Middle". Namespace Lanbero.RobotManager so
 * that both the ActiveMediaCreator and the server (namespaces below it) see it without a using.
 */
using System;
using System.Linq;

namespace Lanbero.RobotManager
{
    public class PersonNameEx
    {
        public PersonNameEx(string dicomPersonName)
        {
            // Only the first (alphabetic) component group is shown.
            string group = (dicomPersonName ?? string.Empty).Split('=')[0];
            string[] parts = group.Split('^').Select(p => p.Trim()).ToArray();
            LastName = Part(parts, 0);
            FirstName = Part(parts, 1);
            MiddleName = Part(parts, 2);
            Prefix = Part(parts, 3);
            Suffix = Part(parts, 4);
        }

        public string LastName { get; private set; }
        public string FirstName { get; private set; }
        public string MiddleName { get; private set; }
        public string Prefix { get; private set; }
        public string Suffix { get; private set; }

        /// <summary>"Doe^John^M^Dr^Jr" gives "Doe, Dr John M Jr"; "Doe" gives "Doe"; "" gives "".</summary>
        public string FormattedName
        {
            get
            {
                string given = string.Join(" ", new[] { Prefix, FirstName, MiddleName, Suffix }.Where(p => p.Length > 0));
                if (LastName.Length == 0)
                    return given;
                return given.Length == 0 ? LastName : LastName + ", " + given;
            }
        }

        public static string Format(string dicomPersonName)
        {
            return new PersonNameEx(dicomPersonName).FormattedName;
        }

        public override string ToString()
        {
            return FormattedName;
        }

        private static string Part(string[] parts, int index)
        {
            return index < parts.Length ? parts[index] : string.Empty;
        }
    }

    public static class PersonNameExtensions
    {
        /// <summary>The DICOM person name formatted for display, as PersonNameEx.Format.</summary>
        public static string Format(this string dicomPersonName)
        {
            return PersonNameEx.Format(dicomPersonName);
        }
    }
}
