// Stand-in for the UnityHTTP library (UnityHTTP.Response): the status and body text of an answered request.
namespace UnityHTTP
{
    public class Response
    {
        public int status;

        public Response(int status, string text)
        {
            this.status = status;
            Text = text;
        }

        public string Text { get; private set; }
    }
}
