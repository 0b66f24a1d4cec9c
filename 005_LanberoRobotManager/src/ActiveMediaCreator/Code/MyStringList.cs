/*
 * A non-generic list of strings that adds nothing to List<string>.
 */
using System.Collections.Generic;
using System.Windows.Markup;

namespace Lanbero.RobotManager.ActiveMediaCreator.Code
{
    public class MyStringList : List<string>
    {
    }
}
