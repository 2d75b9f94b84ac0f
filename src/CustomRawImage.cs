/*
 * Draws a RawImage as one quad whose texture coordinates run from begin to end along one of four
 * directions. Because U or V can go past 1, a texture set to repeat is tiled end - begin times;
 * SetLength(0, 3) with direction 0 gives U 0 at the left edge and 3 at the right. SetLength,
 * Increment and Decrement change the range and mark the graphic dirty, so OnPopulateMesh rebuilds
 * it. When angolo is true, the main coordinates cover the whole texture once, and begin and
 * direction are passed in the second UV channel for the material's shader.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomRawImage : RawImage
{
    public int direction = 0;

    public bool angolo = false;

    int begin = 0, end = 1;

    public void SetLength(int Begin, int End)
    {
        begin = Begin;
        end = End;
        SetAllDirty();
    }

    public void Increment()
    {
        end++;
        SetAllDirty();
    }

    public void Decrement()
    {
        end--;
        SetAllDirty();
    }

    /// <summary>
    /// With no texture the mesh is left empty. Vertices are added bottom-left, top-left, top-right,
    /// bottom-right, and the two triangles at the end use that order.
    /// </summary>
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        Texture tex = mainTexture;
        vh.Clear();
        if (tex != null)
        {

            var r = GetPixelAdjustedRect();
            var v = new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);




            var scaleX = tex.width * tex.texelSize.x;
            var scaleY = tex.height * tex.texelSize.y;

            {
                var color32 = color;
                if (!angolo)
                {
                    // Direction 0 runs begin to end left to right, and 1 runs it right to left.
                    // Direction 2 puts end at the bottom and begin at the top, and 3 puts begin at
                    // the bottom and end at the top.
                    if (direction == 0)
                    {
                        vh.AddVert(new Vector3(v.x, v.y), color32, new Vector2(begin, 0), new Vector2(0, 1), -Vector3.forward, Vector3.right);
                        vh.AddVert(new Vector3(v.x, v.w), color32, new Vector2(begin, 1), new Vector2(0, 1), -Vector3.forward, Vector3.right);
                        vh.AddVert(new Vector3(v.z, v.w), color32, new Vector2(end, 1), new Vector2(1, 1), -Vector3.forward, Vector3.right);
                        vh.AddVert(new Vector3(v.z, v.y), color32, new Vector2(end, 0), new Vector2(1, 1), -Vector3.forward, Vector3.right);
                    }
                    else if (direction == 1)
                    {
                        vh.AddVert(new Vector3(v.x, v.y), color32, new Vector2(end, 0), new Vector2(0, 1), -Vector3.forward, Vector3.right);
                        vh.AddVert(new Vector3(v.x, v.w), color32, new Vector2(end, 1), new Vector2(0, 1), -Vector3.forward, Vector3.right);
                        vh.AddVert(new Vector3(v.z, v.w), color32, new Vector2(begin, 1), new Vector2(1, 1), -Vector3.forward, Vector3.right);
                        vh.AddVert(new Vector3(v.z, v.y), color32, new Vector2(begin, 0), new Vector2(1, 1), -Vector3.forward, Vector3.right);

                    }
                    else if (direction == 2)
                    {
                        vh.AddVert(new Vector3(v.x, v.y), color32, new Vector2(0, end), new Vector2(0, 1), -Vector3.forward, Vector3.right);
                        vh.AddVert(new Vector3(v.x, v.w), color32, new Vector2(0, begin), new Vector2(0, 1), -Vector3.forward, Vector3.right);
                        vh.AddVert(new Vector3(v.z, v.w), color32, new Vector2(1, begin), new Vector2(1, 1), -Vector3.forward, Vector3.right);
                        vh.AddVert(new Vector3(v.z, v.y), color32, new Vector2(1, end), new Vector2(1, 1), -Vector3.forward, Vector3.right);
                    }
                    else if (direction == 3)
                    {
                        vh.AddVert(new Vector3(v.x, v.y), color32, new Vector2(0, begin), new Vector2(0, 1), -Vector3.forward, Vector3.right);
                        vh.AddVert(new Vector3(v.x, v.w), color32, new Vector2(0, end), new Vector2(0, 1), -Vector3.forward, Vector3.right);
                        vh.AddVert(new Vector3(v.z, v.w), color32, new Vector2(1, end), new Vector2(1, 1), -Vector3.forward, Vector3.right);
                        vh.AddVert(new Vector3(v.z, v.y), color32, new Vector2(1, begin), new Vector2(1, 1), -Vector3.forward, Vector3.right);
                    }

                }
                else
                {
                    // Every vertex carries the same (begin, direction) pair in its second UV
                    // channel.
                    vh.AddVert(new Vector3(v.x, v.y), color32, new Vector2(0, 0), new Vector2(begin, direction), -Vector3.forward, Vector3.right);
                    vh.AddVert(new Vector3(v.x, v.w), color32, new Vector2(0, 1), new Vector2(begin, direction), -Vector3.forward, Vector3.right);
                    vh.AddVert(new Vector3(v.z, v.w), color32, new Vector2(1, 1), new Vector2(begin, direction), -Vector3.forward, Vector3.right);
                    vh.AddVert(new Vector3(v.z, v.y), color32, new Vector2(1, 0), new Vector2(begin, direction), -Vector3.forward, Vector3.right);
                }




            }

            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);


        }
    }
}
