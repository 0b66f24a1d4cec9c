/*
 * Starts the label editor (Lanbero.LabelEditor.exe, installed beside this program) on a label
 * template; the editor opens the file given as its first argument.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Lanbero.RobotManager.WebGUI.Code
{
    public static class OpenLabelEditor
    {
        public static void OpenWithFile(string labelTemplateFile)
        {
            string editor = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Lanbero.LabelEditor.exe");
            Process.Start(editor, string.Format("\"{0}\"", labelTemplateFile));
        }
    }
}
