/*
 * The HTTP verb of a request: Get sends the query in the address, Post sends a form.
 */
namespace DorviRix
{
    public enum HttpMethod
    {
        Get = 0,
        Post = 1
    }
}
