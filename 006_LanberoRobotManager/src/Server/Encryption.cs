/*
 * Passwords for encrypted media, and the password-protected zip that holds an encrypted medium's files.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Ionic.Zip;

namespace Lanbero.RobotManager.Server
{
    public static class Encryption
    {
        // Letters and digits that cannot be mistaken for each other on a printout (no 0/O, 1/l/I).
        private const string PasswordCharacters = "abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        public static string GetValidPassword(int letterCount)
        {
            byte[] random = new byte[letterCount];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(random);
            }
            char[] password = new char[letterCount];
            for (int i = 0; i < letterCount; i++)
            {
                password[i] = PasswordCharacters[random[i] % PasswordCharacters.Length];
            }
            return new string(password);
        }

        /// <summary>
        /// Writes <paramref name="zipName"/> into <paramref name="baseDir"/>, holding the files with their paths below
        /// baseDir, each encrypted with the password.
        /// </summary>
        public static void ZipEncrypt(List<string> files, string baseDir, string zipName, string password)
        {
            using (ZipFile zip = new ZipFile())
            {
                zip.Password = password;
                foreach (string file in files)
                {
                    string relativeDirectory = Path.GetDirectoryName(file).Substring(baseDir.TrimEnd('\\', '/').Length).TrimStart('\\', '/');
                    zip.AddFile(file, relativeDirectory);
                }
                zip.Save(Path.Combine(baseDir, zipName));
            }
        }
    }
}
