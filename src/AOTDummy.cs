/*
 * Declares locals of RaycastHit array, List and IEnumerable types; Dummy assigns nothing and
 * returns at once.
 */
using System.Collections.Generic;

// Created by AotManager automatically.
public static class AOTDummy
{
    public static void Dummy()
    {
        {
            UnityEngine.RaycastHit[] o;
        }

        {
            List<UnityEngine.RaycastHit> o;
        }

        {
            System.Collections.Generic.IEnumerable<UnityEngine.RaycastHit> o;
        }
    }
}
