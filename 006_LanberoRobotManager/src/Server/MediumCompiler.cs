/*
 * Base of the medium compilers: each writes the disc image of one medium into its MediumImagePath.
 * Media made without a licence carry UnlicensedVersion.txt with the two lines below.
 */
using Lanbero.RobotManager.Server.Entities;

namespace Lanbero.RobotManager.Server
{
    public abstract class MediumCompiler
    {
        protected const string DemoVersionFileLine1 = "This medium was created with an unlicensed demo version of the Robot Manager.";
        protected const string DemoVersionFileLine2 = "It is not meant for clinical use.";

        public abstract void CompileMedium(Medium medium);
    }

    /// <summary>
    /// A file of the medium image: where it lies, and its path relative to the image root (as the DICOMDIR names it).
    /// </summary>
    public class StringPair
    {
        public string OriginalPosition { get; set; }
        public string RelativePosition { get; set; }
    }
}
