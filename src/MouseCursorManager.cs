/*
 * Applies the cursor texture and hotspot for a cursor type, doing nothing when the type has not
 * changed.
 */
using UnityEngine;

public class MouseCursorManager : MonoBehaviour
{
    public Texture2D[] itsCursorM;
    public Texture2D[] itsCursorW;

    public Vector2[] itsHotspot;

    private Texture2D[] itsCursor;
    private int itsCurrentCursor = -1;

    private int itsCursorCount;

    private readonly CursorMode itsCursorMode = CursorMode.Auto;

    public void SetCursor(int theCursorIndex)
    {
        // On first use builds the active table: the W textures in a Windows player, the M textures
        // elsewhere, sized by the M array, so both arrays and the hotspots must cover every index
        // used.
        if (itsCursorCount == 0)
        {
            itsCursorCount = itsCursorM.Length;
            itsCursor = new Texture2D[itsCursorCount];
            for (int i = 0; i < itsCursorCount; i++)
            {
                if (Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    itsCursor[i] = itsCursorW[i];
                }
                else
                {
                    itsCursor[i] = itsCursorM[i];
                }
            }
        }

        if (theCursorIndex != itsCurrentCursor)
        {
            itsCurrentCursor = theCursorIndex;
            Cursor.SetCursor(itsCursor[itsCurrentCursor], itsHotspot[itsCurrentCursor], itsCursorMode);
        }
    }
}
