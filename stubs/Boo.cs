// Stand-in for the Boo runtime, which no registry here serves: only its +, which joins a string and
// any value into a string.
namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static object op_Addition(object left, object right) => string.Concat(left, right);
    }
}
