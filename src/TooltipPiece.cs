using UnityEngine;

public class TooltipPiece : MonoBehaviour
{
    public static void Close() { throw new System.NotImplementedException(); }
}
