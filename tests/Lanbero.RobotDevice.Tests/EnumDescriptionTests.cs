/*
 * Checks ToDescription on the job and system enums: a value shared by two members returns the
 * description its carrying member holds, and a value no member defines comes back as its number.
 */
using Lanbero.Library;
using Xunit;

namespace Lanbero.RobotDevice.Tests
{
    public class EnumDescriptionTests
    {
        [Fact]
        public void DescriptionComesFromTheMemberThatCarriesIt()
        {
            // COMPLETED is the device's name of Done, and the server's Success is the same state.
            Assert.Equal("Job was successfully done.", MediumJobStatusCodes.COMPLETED.ToDescription());
            Assert.Equal(MediumJobStatusCodes.Success, MediumJobStatusCodes.COMPLETED);
            Assert.Equal(MediumJobStatusCodes.BurnJobFailed, MediumJobStatusCodes.ERROR);
            // 10042 is given as a bare cast, and its text names error 42.
            Assert.Equal("Primera System Error (42): The robot is not responding.", ((RobotDeviceSystemErrorCodes)10042).ToDescription());
        }

        [Fact]
        public void UndefinedValueGivesItsNumber()
        {
            Assert.Equal("0", ((MediumJobErrorCodes)0).ToDescription());
        }
    }
}
