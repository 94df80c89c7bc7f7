/*
 * Checks that the image integrity check and the download list agree. Files are written under the
 * paths a work gives for its image and its thumbnail. checkIfAllImagesAreDownloaded then updates
 * what listImagesToDownload and the image counts return.
 */
using System.IO;
using Xunit;
using ZenmeVel.db;

namespace ZenmeVel.Tests
{
    public class ImagesTests : TestDatabase
    {
        // Jobs 7 and 8: comprobación de integridad de las imágenes y lista de las que faltan por descargar
        [Fact]
        public void IntegrityCheckMarksPresentImagesAndListsMissingOnes()
        {
            ImportContest(CONTEST, "Open");
            Sections section = AddSection(CONTEST, 10, (100, 500), (101, 501));
            Works present = GetWork(100);
            File.WriteAllText(present.getImageFileName(), "jpeg");
            File.WriteAllText(present.getThumbnailFileName(""), "jpeg");
            // Both works are listed even though work 100 already has its files. The list reflects
            // the last integrity check, not the folder contents.
            Assert.Equal(new long[] { 100, 101 }, new Contest().listImagesToDownload(CONTEST));

            int tested = 0;
            // The event is raised once per work tested, so the two works in the section give 2.
            section.WorkIntegrityTested += (s, itpi) => tested++;

            Assert.False(section.checkIfAllImagesAreDownloaded(10));
            Assert.Equal(2, tested);
            Assert.Equal(new long[] { 101 }, new Contest().listImagesToDownload(CONTEST));
            Assert.Equal(2, new Contest().countImagesInContest(CONTEST));

            Works missing = GetWork(101);
            File.WriteAllText(missing.getImageFileName(), "jpeg");
            File.WriteAllText(missing.getThumbnailFileName(""), "jpeg");
            Assert.True(section.checkIfAllImagesAreDownloaded(10));
            Assert.Equal(0, new Contest().countImagesToDownload(CONTEST));
        }

        [Fact]
        public void AnImageWithoutItsThumbnailIsNotDownloaded()
        {
            ImportContest(CONTEST, "Open");
            Sections section = AddSection(CONTEST, 10, (100, 500));
            // Only the full image is written, so the check still reports the work as missing.
            File.WriteAllText(GetWork(100).getImageFileName(), "jpeg");

            Assert.False(section.checkIfAllImagesAreDownloaded(10));
        }
    }
}
