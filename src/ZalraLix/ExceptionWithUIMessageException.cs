using System;
namespace ZalraLix
{
    /// <summary>
    /// An error that carries what the user is shown: a title and a message. Dialogs.ShowError
    /// shows these instead of the error report window.
    /// </summary>
    [Serializable]
    public class ExceptionWithUIMessageException : Exception
    {
        private readonly string title;

        public ExceptionWithUIMessageException(string title, string message, Exception inner)
            : base(message, inner)
        {
            this.title = title;
        }

        public string Title
        {
            get { return title; }
        }
    }
}
