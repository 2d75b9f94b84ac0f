/*
 * Holds one compatibility bit mask, set through the constructor.
 */
using UnityEngine;

public struct Slot {
    public uint compatibilityMask;

    public Slot(uint CompatibilityMask) {
        compatibilityMask = CompatibilityMask;
    }
}
