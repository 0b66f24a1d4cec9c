/*
 * A list of strings under its own non-generic type name. It adds no members to List<String>.
 */
using System;
using System.Collections.Generic;

namespace Lanbero.LabelEditor.Code
{
    public class MyStringList : List<String>
    {
        public MyStringList()
        {
        }
    }
}
