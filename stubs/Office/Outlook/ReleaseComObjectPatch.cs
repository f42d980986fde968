// Stand-in for COM reference counting: Marshal.ReleaseComObject answers 0 for the stand-ins' own (managed) objects, which Mono would refuse.
using System.Runtime.InteropServices;
using HarmonyLib;

namespace Office.StandIn
{
    static class ReleaseComObjectPatch
    {
        static bool installed;

        /// <summary>Installs, once, a Harmony prefix on Marshal.ReleaseComObject.</summary>
        internal static void Install()
        {
            lock (typeof(ReleaseComObjectPatch))
            {
                if (installed) return;
                new Harmony("Office.StandIn.ReleaseComObject").Patch(AccessTools.Method(typeof(Marshal), nameof(Marshal.ReleaseComObject)),
                    prefix: new HarmonyMethod(typeof(ReleaseComObjectPatch), nameof(Prefix)));
                installed = true;
            }
        }

        static bool Prefix(object __0, ref int __result)
        {
            string assembly = __0?.GetType().Assembly.GetName().Name;
            if (assembly != "Office.StandIn" && assembly != "AddinExpress.StandIn") return true;
            __result = 0;
            return false;
        }
    }
}
