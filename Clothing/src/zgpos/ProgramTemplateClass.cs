using System;
using System.Windows.Forms;

namespace zgpos.ProgramTemplate
{
    /// <summary>
    /// A program the framework starts: its name and description, where it runs from, the form it
    /// shows, and ProgramFinished when that form has closed.
    /// </summary>
    public abstract class ProgramTemplateClass
    {
        public abstract string Authorization { get; protected set; }
        public abstract string Name { get; protected set; }
        public abstract string Description { get; protected set; }
        public virtual string FileName { get { return null; } }
        public string FilePath { get; set; }

        public event EventHandler ProgramFinished;

        protected abstract Form CreateProgramForm();

        internal void OnProgramFinished()
        {
            ProgramFinished?.Invoke(this, EventArgs.Empty);
        }
    }
}
