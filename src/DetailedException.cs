/*
 * Defines an exception that keeps a second string, the detail, beside its message.
 */
using System;

internal class DetailedException : System.Exception
{
    private string detail;

    public DetailedException(string message, string detail)
        :
            base(message)
    {
        this.detail = detail;
    }

    public string GetDetail()
    {
        return detail;
    }
}
