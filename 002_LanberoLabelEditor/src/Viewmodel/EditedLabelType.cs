/*
 * The kind of label template being edited: a CD/DVD label (.lb4) or a password printout (.hpp).
 */
namespace Lanbero.LabelEditor.Viewmodel
{
    public enum EditedLabelType
    {
        None = 0,
        CDLabel = 1,
        PasswordPrintoutLabel = 2
    }
}
