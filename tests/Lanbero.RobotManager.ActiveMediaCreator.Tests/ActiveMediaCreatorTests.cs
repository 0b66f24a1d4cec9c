/*
 * The ActiveMediaCreator's DICOM jobs through its own classes (MultiSourceFindScu, the item view
 * models, MoveJobViewModel) against dcmtk's dcmqrscp as the archive and storescp as the move
 * destination, both on 127.0.0.1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanbero.RobotManager.ActiveMediaCreator.Dicom;
using Lanbero.RobotManager.ActiveMediaCreator.ViewModels;
using Xunit;

namespace Lanbero.RobotManager.ActiveMediaCreator.Tests
{
    /// <summary>
    /// IClassFixture builds one DicomArchive for all tests of this class and disposes it after the
    /// last; only the move test adds files to ReceivedFolder, so its received-file counts start
    /// from zero.
    /// </summary>
    public class ActiveMediaCreatorTests : IClassFixture<DicomArchive>
    {
        private readonly DicomArchive archive;

        public ActiveMediaCreatorTests(DicomArchive archive)
        {
            this.archive = archive;
        }

        private List<StudyItemViewModel> QueryStudies(QueryParameters query, params StationViewModel[] stations)
        {
            // Each query gets a new MultiSourceFindScu with local AE title AMCTEST and the given
            // stations.
            var scu = new MultiSourceFindScu { LocalAE = "AMCTEST", Stations = stations.ToList() };
            var errors = new List<Exception>();
            // Errors reported through the callback are collected and must be none; the second
            // argument is passed as null.
            List<StudyItemViewModel> studies = scu.QueryStudyRoot(query, null, (s, e) => errors.Add(e));
            Assert.Empty(errors);
            return studies;
        }

        private List<StudyItemViewModel> QueryJohnDoe2024()
        {
            // "DOE" is expected to match DOE^JOHN and DOE^JANE but not ROE^RICHARD.
            var query = new QueryParameters { PatientsName = "DOE" };
            query.StudyDate.Start = new DateTime(2024, 1, 1);
            query.StudyDate.End = new DateTime(2024, 12, 31);
            return QueryStudies(query, archive.Station("ARCH1"), archive.Station("ARCH2"));
        }

        [Fact]
        public void StudyQueryOverTwoStationsFiltersByNameAndDateAndMergesDuplicates()
        {
            List<StudyItemViewModel> studies = QueryJohnDoe2024();

            // Roe (other name) and the 2023 study drop out; the study both archives hold comes once.
            Assert.Equal(new[] { "1.2.3.1", "1.2.3.2" }, studies.Select(s => s.StudyInstanceUid).OrderBy(u => u));
            StudyItemViewModel john = studies.Single(s => s.StudyInstanceUid == "1.2.3.1");
            Assert.Equal("DOE^JOHN", john.Patient.PatientsName);
            // FormatedPatientsName turns the ^ separator into a comma and space: "DOE^JOHN"
            // becomes "DOE, JOHN".
            Assert.Equal("DOE, JOHN", john.Patient.FormatedPatientsName);
            Assert.Equal("P1", john.Patient.PatientId);
            Assert.Equal(new DateTime(2024, 1, 5), john.StudyDate);
            // The merged study keeps each station it came from as a source.
            Assert.Equal(new[] { "ARCH1", "ARCH2" }, john.Sources.Select(s => s.AETitle).OrderBy(a => a));
            // Every source must have recorded a successful last status.
            Assert.All(john.Sources, s => Assert.Equal(ScuStatus.SuccessfullyCompleted, s.LastStatus));
        }

        [Fact]
        public void ResponsesWithoutCharsetAreReadWithTheFallbackCharset()
        {
            // "ISO_IR 192" is the DICOM term for UTF-8, used for any response that names no
            // character set.
            var scu = new MultiSourceFindScu { LocalAE = "AMCTEST", Stations = new List<StationViewModel> { archive.Station("ARCH1") }, FallBackCharset = "ISO_IR 192" };
            // Both callbacks are passed as null.
            StudyItemViewModel study = scu.QueryStudyRoot(new QueryParameters { PatientId = "P5" }, null, null).Single();
            Assert.Equal("M\u00dcLLER^HANS", study.Patient.PatientsName);
        }

        [Fact]
        public void ExpandingAStudyLoadsItsSeriesAndASeriesItsImages()
        {
            StudyItemViewModel study = QueryJohnDoe2024().Single(s => s.StudyInstanceUid == "1.2.3.1");

            // What ItemViewModel.OnExpanding runs on a pool thread (its Dispatcher part needs WPF).
            // ARCH2 holds only the first series, so both sources must be asked.
            List<SeriesItemViewModel> series = study.LoadChildrenDelegate(study).Cast<SeriesItemViewModel>().OrderBy(s => s.SeriesNumber).ToList();
            Assert.Equal(new[] { "1.2.3.1.1", "1.2.3.1.2" }, series.Select(s => s.SeriesInstanceUid));
            // Each series points back to the very study object it was loaded from.
            Assert.Same(study, series[0].Study);

            // Series 1.2.3.1.1 has two images on ARCH1 and one of them again on ARCH2; the result
            // must hold each image once.
            List<ItemViewModel> images = series[0].LoadChildrenDelegate(series[0]);
            Assert.Equal(new[] { "1.2.3.1.1.1", "1.2.3.1.1.2" },
                images.Cast<SopInstanceItemViewModel>().Select(i => i.SopInstanceUid).OrderBy(u => u));
            Assert.All(images.Cast<SopInstanceItemViewModel>(), i => Assert.Same(series[0], i.Series));
        }

        [Fact]
        public void MoveJobsOfAStudyASeriesAndAnImageReachTheDestination()
        {
            // Patient P2's study exists only on ARCH2.
            StudyItemViewModel study = QueryStudies(new QueryParameters { PatientId = "P2" }, archive.Station("ARCH2")).Single();
            // Moves from ARCH2 on SecondArchivePort to DESTAE, which the archive's config resolves
            // to the storescp port.
            MoveJobViewModel studyJob = MoveJobViewModel.Create("AMCTEST", "ARCH2", "127.0.0.1", archive.SecondArchivePort, "DESTAE", study);
            studyJob.Move();
            Assert.Equal(ScuStatus.SuccessfullyCompleted, studyJob.Status);
            // Received files are matched by the SOP instance UID their names end with.
            Assert.Contains(archive.WaitForReceivedFiles(1), f => f.EndsWith("1.2.3.2.1.1"));

            // A series is moved on its own: its study's other series stays behind.
            var series = new SeriesItemViewModel { SeriesInstanceUid = "1.2.3.1.2", Study = new StudyItemViewModel { StudyInstanceUid = "1.2.3.1" } };
            MoveJobViewModel seriesJob = MoveJobViewModel.Create("AMCTEST", "ARCH1", "127.0.0.1", archive.ArchivePort, "DESTAE", series);
            seriesJob.Move();
            Assert.Equal(ScuStatus.SuccessfullyCompleted, seriesJob.Status);
            // The count is cumulative: one file from the study move plus one image of series
            // 1.2.3.1.2 makes 2; series 1.2.3.1.1 stays behind.
            string[] received = archive.WaitForReceivedFiles(2);
            Assert.Equal(2, received.Length);
            Assert.Contains(received, f => f.EndsWith("1.2.3.1.2.1"));

            // One image of series 1.2.3.1.1, which brings the total to 3.
            var image = new SopInstanceItemViewModel { SopInstanceUid = "1.2.3.1.1.2", Series = new SeriesItemViewModel { SeriesInstanceUid = "1.2.3.1.1", Study = series.Study } };
            MoveJobViewModel imageJob = MoveJobViewModel.Create("AMCTEST", "ARCH1", "127.0.0.1", archive.ArchivePort, "DESTAE", image);
            imageJob.Move();
            Assert.Equal(ScuStatus.SuccessfullyCompleted, imageJob.Status);
            received = archive.WaitForReceivedFiles(3);
            Assert.Equal(3, received.Length);
            Assert.Contains(received, f => f.EndsWith("1.2.3.1.1.2"));
        }

        [Fact]
        public void StudyDateRangesWithOneDayOrAnOpenEndSelectTheirStudies()
        {
            // Either bound may be null for an open end; both stations are asked.
            Func<DateTime?, DateTime?, IEnumerable<string>> studiesOf = (start, end) =>
            {
                var query = new QueryParameters();
                query.StudyDate.Start = start;
                query.StudyDate.End = end;
                return QueryStudies(query, archive.Station("ARCH1"), archive.Station("ARCH2")).Select(s => s.StudyInstanceUid).OrderBy(u => u);
            };
            var day = new DateTime(2024, 1, 5);
            Assert.Equal(new[] { "1.2.3.1", "1.2.3.3", "1.2.3.5" }, studiesOf(day, day));
            // An open end from the next day gives only the later ARCH2 study.
            Assert.Equal(new[] { "1.2.3.2" }, studiesOf(day.AddDays(1), null));
            // An open start up to the day before gives only 1.2.3.4.
            Assert.Equal(new[] { "1.2.3.4" }, studiesOf(null, day.AddDays(-1)));
        }

        [Fact]
        public void AStationThatDoesNotAnswerGivesNoStudiesAndAFailedStatus()
        {
            // Any title other than ARCH2 gets ArchivePort from Station, so the port is changed to
            // 1 next.
            StationViewModel silent = archive.Station("NOBODY");
            silent.Port = 1; // nothing listens there
            DateTime start = DateTime.Now;

            // QueryStudies asserts that no error came through the callback, so the failed
            // connection must show in the station's LastStatus instead.
            List<StudyItemViewModel> studies = QueryStudies(new QueryParameters(), silent);

            Assert.Empty(studies);
            Assert.NotEqual(ScuStatus.SuccessfullyCompleted, silent.LastStatus);
            // Neither success nor still running: the query has ended with a failure.
            Assert.NotEqual(ScuStatus.Running, silent.LastStatus);
            // The failure must come within 30 s.
            Assert.True(DateTime.Now - start < TimeSpan.FromSeconds(30));
        }
    }
}
