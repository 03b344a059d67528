/*
 * Where a request is: Ready before it is sent, Requesting while it waits for an answer, Completed
 * once an answer or an error has come back.
 */
namespace DorviRix
{
    public enum HttpStatus
    {
        Ready = 0,
        Requesting = 1,
        Completed = 2
    }
}
