/*
 * The server's order content without a database: the label texts of an order's fields, the
 * packing of an order's series into media, and the password zip of an encrypted medium.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;
using Lanbero.RobotManager.Server.Entities;
using Lanbero.RobotManager.Server.Manager;
using Xunit;

namespace Lanbero.RobotManager.Server.Tests
{
    /// <summary>
    /// Has no Collection attribute and needs no fixture. It works on entity objects in memory only.
    /// </summary>
    public class OrderContentTests
    {
        /// <summary>
        /// Builds a SOP of patient P1. The SOP UID joins the series UID and the size, so two SOPs
        /// of one series and size share a UID; for example, series 1.3 with 200 KB gives
        /// "1.3.204800" twice.
        /// </summary>
        private static SopInstance Sop(string study, string series, long size, string studyDescription = null)
        {
            return new SopInstance
            {
                PatientName = "DOE^JOHN",
                PatientId = "P1",
                PatientsBirthdate = new DateTime(1970, 1, 2),
                StudyInstanceUid = study,
                StudyDescription = studyDescription,
                SeriesInstanceUid = series,
                SopInstanceUid = series + "." + size,
                SizeOnDisk = size,
                ReceivedOn = DateTime.Now,
            };
        }

        [Fact]
        public void ResolveDynamicText_GivesTheOrdersFieldsForTheLabel()
        {
            // Institute is empty, and only PhysiciansName feeds the Physician field.
            Order order = new Order { PatientName = "DOE^JOHN", Client = new Client { PhysiciansName = "Dr. Who", Institute = "" } };
            order.SopInstances.Add(Sop("1.1", "1.1.1", 10, "CT Thorax"));
            order.SopInstances.Add(Sop("1.1", "1.1.2", 10, "CT Thorax"));
            order.SopInstances.Add(Sop("1.2", "1.2.1", 10, "MR Head"));
            Medium first = new Medium { VolumeId = "20240105X00001X1" };
            Medium second = new Medium { VolumeId = "20240105X00001X2" };
            order.Mediums.Add(first);
            order.Mediums.Add(second);

            // The field name is matched without regard to case, as "patientsid" shows below.
            Assert.Equal(new[] { "DOE^JOHN" }, OrderManager.ResolveDynamicText(second, "PatientsName"));
            Assert.Equal(new[] { "P1" }, OrderManager.ResolveDynamicText(second, "patientsid"));
            // The birth date is written as day, month and four-digit year, with dots between them.
            Assert.Equal(new[] { "02.01.1970" }, OrderManager.ResolveDynamicText(second, "DateOfBirth"));
            // Each distinct study description appears once, followed by CRLF, although series
            // 1.1.1 and 1.1.2 both carry "CT Thorax".
            Assert.Equal(new[] { "CT Thorax\r\nMR Head\r\n" }, OrderManager.ResolveDynamicText(second, "StudyDescription"));
            // The medium's position in its order's list, then the number of media: the second of
            // two gives "2/2".
            Assert.Equal(new[] { "2/2" }, OrderManager.ResolveDynamicText(second, "MediumInOrderNr"));
            Assert.Equal(new[] { "20240105X00001X2" }, OrderManager.ResolveDynamicText(second, "MediumName"));
            Assert.Equal(new[] { "Dr. Who" }, OrderManager.ResolveDynamicText(second, "Physician"));
            // An unknown field gives one empty string. A null medium gives no strings at all.
            Assert.Equal(new[] { "" }, OrderManager.ResolveDynamicText(second, "NoSuchField"));
            Assert.Empty(OrderManager.ResolveDynamicText(null, "PatientsName"));
        }

        [Fact]
        public void CompileMediumCollection_PacksWholeSeriesIntoMediaAndSplitsASeriesLargerThanAMedium()
        {
            // By the comment below, the limit is 95 % of 1024 KB, that is 972.8 KB, which the
            // assertions round to 972 KB.
            const long KB = 1024;
            // A 1 MB medium holds 95 %: 972 KB.
            MediaSizeType size = new MediaSizeType { SizeInMb = 1, Description = "1 MB" };
            // UseLargerMedium is false, so the media stay at the 1 MB size given.
            Order order = new Order { UseLargerMedium = false };
            foreach (SopInstance sop in new[]
            {
                Sop("1", "1.1", 400 * KB), Sop("1", "1.2", 300 * KB), Sop("1", "1.3", 200 * KB), Sop("1", "1.3", 200 * KB),
                Sop("2", "2.1", 500 * KB), Sop("2", "2.1", 500 * KB), Sop("2", "2.1", 500 * KB),
            })
            {
                order.SopInstances.Add(sop);
            }

            // Worked through: 1.1 and 1.2 take 700 KB, and series 1.3 at 400 KB would make 1100
            // KB, so it opens medium 2. There one 500 KB image of 2.1 still fits, making 900 KB.
            // Each of the other two 2.1 images then needs a medium of its own, which gives four
            // media.
            MediumDataCompiler.CompileMediumCollection(order, size, null);

            // No medium holds more than the 972 KB limit.
            Assert.All(order.Mediums, m => Assert.True(m.SopInstances.Sum(s => s.SizeOnDisk.Value) <= 972 * KB));
            // Every medium refers to the same MediaSizeType object that was passed in.
            Assert.All(order.Mediums, m => Assert.Same(size, m.MediaSizeType));
            // Whole series go in while they fit (1.3 no longer fits beside 1.1 and 1.2 and opens the next medium);
            // series 2.1 is larger than a medium and is split image by image over the space left.
            Assert.Equal(new[] { "1.1 1.2", "1.3 2.1", "2.1", "2.1" },
                order.Mediums.Select(m => string.Join(" ", m.SopInstances.Select(s => s.SeriesInstanceUid).Distinct())));
            // All seven SOPs are placed, none lost and none placed twice.
            Assert.Equal(7, order.Mediums.Sum(m => m.SopInstances.Count));
        }

        [Fact]
        public void PatientCDMediumEncrypter_ReplacesTheMediumsFilesByAZipThatOpensOnlyWithThePassword()
        {
            // A fresh folder under the temp path, named with a GUID, so runs do not collide.
            string image = Path.Combine(Path.GetTempPath(), "rm-encrypt-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(image, "Study000"));
            File.WriteAllText(Path.Combine(image, "DICOMDIR"), "dicomdir");
            File.WriteAllText(Path.Combine(image, "Study000", "I0000000"), "image");
            try
            {
                // The medium needs only its MediumImagePath; the second argument is the zip
                // password.
                new PatientCDMediumEncrypter().EncryptMedium(new Medium { MediumImagePath = image }, "s3cret");

                // Only Data.zip is left: DICOMDIR and the Study000 folder are removed after they
                // are packed.
                Assert.True(File.Exists(Path.Combine(image, "Data.zip")));
                Assert.False(File.Exists(Path.Combine(image, "DICOMDIR")));
                Assert.False(Directory.Exists(Path.Combine(image, "Study000")));
                using (ZipFile zip = ZipFile.Read(Path.Combine(image, "Data.zip")))
                {
                    // Entry names keep the folder path relative to the image folder, with forward
                    // slashes; directory entries are left out of the comparison.
                    Assert.Equal(new[] { "DICOMDIR", "Study000/I0000000" }, zip.Entries.Where(e => !e.IsDirectory).Select(e => e.FileName).OrderBy(n => n));
                    ZipEntry entry = zip["Study000/I0000000"];
                    // With DotNetZip, extracting an encrypted entry with a wrong password throws
                    // BadPasswordException.
                    Assert.Throws<BadPasswordException>(() => entry.ExtractWithPassword(new MemoryStream(), "wrong"));
                    MemoryStream content = new MemoryStream();
                    entry.ExtractWithPassword(content, "s3cret");
                    Assert.Equal("image", System.Text.Encoding.UTF8.GetString(content.ToArray()));
                }
            }
            finally
            {
                // Runs even when an assertion fails, deleting the folder and everything in it.
                Directory.Delete(image, true);
            }
        }
    }
}
