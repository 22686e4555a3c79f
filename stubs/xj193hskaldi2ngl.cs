// Stand-in for the obfuscator's runtime (namespace xj193hskaldi2ngl) that Module1 in
// solroLor.Base64.cs names. Only those members, and they do nothing: nothing is decoded here.
using System;

namespace xj193hskaldi2ngl
{
    internal class bc
    {
    }

    internal static class bs
    {
        public static bool zi;

        public static IntPtr zl() { return IntPtr.Zero; }

        public static void zz() { }

        public static object zq(object data, Type type) { return null; }
    }

    internal static class bd
    {
        public static IntPtr klj3rhklj;
        public static object g_qkfgg92kaoz;
        public static bc xi;
        public static object xj;

        public static void xs(bc value) { }

        public static void xv(ref object value) { }

        public static void xw() { }
    }
}
