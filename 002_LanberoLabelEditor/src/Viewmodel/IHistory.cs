/*
 * Implemented by every label item: raised just before an undoable change, so the canvas viewmodel
 * can push a snapshot of the items onto its history.
 */
using System;

namespace Lanbero.LabelEditor.Viewmodel
{
    public interface IHistory
    {
        event EventHandler<EventArgs> DoHistoryPush;
    }
}
