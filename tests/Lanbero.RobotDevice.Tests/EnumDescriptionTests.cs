using Lanbero.Library;
using Lanbero.RobotDevice;
using Xunit;

namespace Lanbero.RobotDevice.Tests
{
    public class EnumDescriptionTests
    {
        [Fact]
        public void DescriptionOfAliasIsTheMembersOne()
        {
            Assert.Equal("Job was successfully done.", MediumJobStatusCodes.COMPLETED.ToDescription());
        }
    }
}
