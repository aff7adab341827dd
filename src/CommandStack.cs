using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Ink;

namespace Media_Player
{
    /// <summary>
    /// The undo and redo history of the changes to a StrokeCollection.
    /// </summary>
    public class CommandStack
    {
        private Stack<CommandItem> _undoStack = new Stack<CommandItem>();
        private Stack<CommandItem> _redoStack = new Stack<CommandItem>();
        private bool _undoingOrRedoing = false;

        public CommandStack(StrokeCollection strokes)
        {
            this.StrokeCollection = strokes;
        }

        /// <summary>
        /// The strokes that the commands act on.
        /// </summary>
        public StrokeCollection StrokeCollection { get; private set; }

        public bool CanUndo
        {
            get { return _undoStack.Count > 0; }
        }

        public bool CanRedo
        {
            get { return _redoStack.Count > 0; }
        }

        /// <summary>
        /// Records a change, merging it into the newest one when both belong to the same
        /// editing operation, and empties the redo history.
        /// </summary>
        /// <remarks>
        /// The changes that Undo and Redo make to the strokes come back here through
        /// StrokesChanged; they are not new changes, so they are ignored.
        /// </remarks>
        public void Enqueue(CommandItem item)
        {
            if (_undoingOrRedoing)
                return;

            if (!(_undoStack.Count > 0 && _undoStack.Peek().Merge(item)))
                _undoStack.Push(item);
            _redoStack.Clear();
        }

        /// <summary>
        /// Reverts the newest change and keeps it for Redo; does nothing when there is none.
        /// </summary>
        public void Undo()
        {
            if (!CanUndo)
                return;
            CommandItem item = _undoStack.Pop();
            _undoingOrRedoing = true;
            item.Undo();
            _undoingOrRedoing = false;
            _redoStack.Push(item);
        }

        /// <summary>
        /// Applies the newest undone change again; does nothing when there is none.
        /// </summary>
        public void Redo()
        {
            if (!CanRedo)
                return;
            CommandItem item = _redoStack.Pop();
            _undoingOrRedoing = true;
            item.Redo();
            _undoingOrRedoing = false;
            _undoStack.Push(item);
        }
    }

    /// <summary>
    /// One change on the command stack.
    /// </summary>
    public abstract class CommandItem
    {
        protected CommandItem(CommandStack commandStack)
        {
            _commandStack = commandStack;
        }

        protected CommandStack _commandStack;

        public abstract void Undo();

        public abstract void Redo();

        /// <summary>
        /// Takes a newer item into this one when both belong to one operation; says whether it did.
        /// </summary>
        public abstract bool Merge(CommandItem newItem);
    }

    /// <summary>
    /// Strokes added to or removed from the collection during one editing operation.
    /// </summary>
    public class StrokesAddedOrRemovedCI : CommandItem
    {
        private InkCanvasEditingMode _editingMode;
        private StrokeCollection _added;
        private StrokeCollection _removed;
        private int _editingOperationCount;

        public StrokesAddedOrRemovedCI(CommandStack commandStack, InkCanvasEditingMode editingMode,
            StrokeCollection added, StrokeCollection removed, int editingOperationCount)
            : base(commandStack)
        {
            _editingMode = editingMode;
            _added = added;
            _removed = removed;
            _editingOperationCount = editingOperationCount;
        }

        public override void Undo()
        {
            _commandStack.StrokeCollection.Remove(_added);
            _commandStack.StrokeCollection.Add(_removed);
        }

        public override void Redo()
        {
            _commandStack.StrokeCollection.Remove(_removed);
            _commandStack.StrokeCollection.Add(_added);
        }

        public override bool Merge(CommandItem newItem)
        {
            StrokesAddedOrRemovedCI item = newItem as StrokesAddedOrRemovedCI;
            if (item == null || item._editingMode != _editingMode || item._editingOperationCount != _editingOperationCount)
                return false;

            // A stroke that this operation added and then removed, such as a piece that an eraser
            // cut and then erased, drops out: it was not there before and is not there after.
            foreach (Stroke stroke in item._removed)
            {
                if (_added.Contains(stroke))
                    _added.Remove(stroke);
                else
                    _removed.Add(stroke);
            }
            _added.Add(item._added);
            return true;
        }
    }
}
