// Stand-in for BestHTTP's HTTPMethods: the request verbs.
namespace BestHTTP
{
    public enum HTTPMethods { Get, Head, Post, Put, Delete, Patch }
}
