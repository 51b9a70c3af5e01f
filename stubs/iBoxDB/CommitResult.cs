// Stand-in for the iBoxDB commit result (iBoxDB.LocalServer.CommitResult): OK, or a failure carrying its reason as name.
namespace iBoxDB.LocalServer
{
    public class CommitResult
    {
        public static readonly CommitResult OK = new CommitResult("OK");

        public readonly string name;

        internal CommitResult(string name)
        {
            this.name = name;
        }
    }
}
