/*
 * Turns a grid path into a chain of UI quads that draw one glowing link between two slots, and
 * keeps the list of drawn links. Awake builds six shared materials: a horizontal and a vertical
 * straight one, and four corner ones, one for each pair of neighbouring sides. DrawPath walks the
 * path, growing a straight quad along each run and placing a corner quad at each turn. As it goes,
 * it marks covered cells unwalkable in the path finder so later links route around them. Delete
 * removes one link and has LinkManager rebuild the rest, Reset removes all drawn quads, and Update
 * pushes Pos to every shader each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LinesBuilder : MonoBehaviour {

    /// <summary>
    /// Set by the first instance to wake; any later instance still builds its own materials but is
    /// never reached through this field.
    /// </summary>
    public static LinesBuilder instance;

    public GameObject linesContainer;
    public GameObject templateQuad;

    public Color lineColor;
    public Color glowColor;
    /// <summary>
    /// Copied each frame into the global shader float _Pos, so every material reading that property
    /// gets the same value.
    /// </summary>
    public float Pos;

    Material verticalLineMat;
    Material horizontalLineMat;
    Material curvedLineMat1;
    Material curvedLineMat2;
    Material curvedLineMat3;
    Material curvedLineMat4;

    /// <summary>
    /// One Link per drawn path; Reset destroys them all and Delete removes one.
    /// </summary>
    List<Link> lines = new List<Link>();
    /// <summary>
    /// Straight steps since the last cell MarkCell blocked; DrawPath uses it to pick which cells to
    /// block.
    /// </summary>
    private int count = 0;

    static float LINE_THICKNESS = 0.15f;


    private void Update() {
        Shader.SetGlobalFloat("_Pos", this.Pos);
    }

    /// <summary>
    /// Colors are copied into the materials here, so changing lineColor or glowColor after Awake
    /// does not affect them.
    /// </summary>
    private void Awake() {
        if (instance == null) {
            instance = this;
        }
        verticalLineMat = new Material(Shader.Find("MEC/Highlight_Linea"));
        verticalLineMat.EnableKeyword("VERTICAL");
        verticalLineMat.DisableKeyword("HORIZONTAL");
        verticalLineMat.SetFloat("_Spessore", LINE_THICKNESS);
        verticalLineMat.SetColor("_BaseColor", this.lineColor);
        verticalLineMat.SetColor("_Color", this.glowColor);


        horizontalLineMat = new Material(Shader.Find("MEC/Highlight_Linea"));
        horizontalLineMat.EnableKeyword("HORIZONTAL");
        horizontalLineMat.DisableKeyword("VERTICAL");
        horizontalLineMat.SetFloat("_Spessore", LINE_THICKNESS);
        horizontalLineMat.SetColor("_BaseColor", this.lineColor);
        horizontalLineMat.SetColor("_Color", this.glowColor);

        // The four corner materials differ only in Direction; DrawPath picks one by the two grid
        // neighbours a turn joins: 1 joins lower x and higher y, 2 higher x and higher y, 3 lower
        // x and lower y, 4 higher x and lower y.
        curvedLineMat1 = new Material(Shader.Find("MEC/Highlight_Radial"));
        curvedLineMat1.SetVector("Direction", new Vector4(1, 1, 0, 0));
        curvedLineMat1.SetFloat("_Spessore", LINE_THICKNESS);
        curvedLineMat1.SetColor("_BaseColor", this.lineColor);
        curvedLineMat1.SetColor("_Color", this.glowColor);

        curvedLineMat2 = new Material(Shader.Find("MEC/Highlight_Radial"));
        curvedLineMat2.SetVector("Direction", new Vector4(-1, 1, 1, 0));
        curvedLineMat2.SetFloat("_Spessore", LINE_THICKNESS);
        curvedLineMat2.SetColor("_BaseColor", this.lineColor);
        curvedLineMat2.SetColor("_Color", this.glowColor);

        curvedLineMat3 = new Material(Shader.Find("MEC/Highlight_Radial"));
        curvedLineMat3.SetVector("Direction", new Vector4(1, -1, 0, 1));
        curvedLineMat3.SetFloat("_Spessore", LINE_THICKNESS);
        curvedLineMat3.SetColor("_BaseColor", this.lineColor);
        curvedLineMat3.SetColor("_Color", this.glowColor);

        curvedLineMat4 = new Material(Shader.Find("MEC/Highlight_Radial"));
        curvedLineMat4.SetVector("Direction", new Vector4(-1, -1, 1, 1));
        curvedLineMat4.SetFloat("_Spessore", LINE_THICKNESS);
        curvedLineMat4.SetColor("_BaseColor", this.lineColor);
        curvedLineMat4.SetColor("_Color", this.glowColor);

    }

    /// <summary>
    /// Spawns a templateQuad copy at local position p with an empty length range; callers then set
    /// its material, direction and range.
    /// </summary>
    private GameObject GenerateQuad(Vector3 p, Transform parent) {
        var g = Instantiate(templateQuad, parent);
        g.GetComponent<CustomRawImage>().SetLength(0, 0);
        g.transform.localPosition = p;
        g.transform.localScale = Vector3.one;
        return g;
    }

    /// <summary>
    /// Blocks the cell for later path searches and zeroes count.
    /// </summary>
    private void MarkCell(Vector2 p) {
        PathFinder.singleton().SetWalkable(p, false);
        count = 0;
    }

    /// <summary>
    /// The code reads path[1] unconditionally and expects every step to change exactly one
    /// coordinate; LinkManager returns before calling this when a path has a single point. length
    /// counts the path steps covered so far, and SetLength gives each quad the range of steps it
    /// covers. The last point's cell is never blocked here, since straight steps block path[i],
    /// never path[i + 1].
    /// </summary>
    public void DrawPath(List<Vector2> path, LinkSlot IN, LinkSlot OUT) {
        var length = 1;
        var linesParent = new GameObject("lineaParent");
        linesParent.transform.SetParent(linesContainer.transform);
        linesParent.transform.localPosition = Vector3.zero;
        linesParent.transform.localScale = Vector3.one;
        var link = linesParent.AddComponent<Link>();
        link.IN = IN;
        link.OUT = OUT;
        lines.Add(link);


        Vector2 pos;
        // Grid to local position: scale by the sub-cell size, negate y so that growing grid y
        // lowers local y, then subtract half of sizeX and add half of sizeY. With a sub-cell size
        // of 0.5, sizeX 10 and sizeY 6, point (4, 2) lands at (-3, 2).
        pos.x = BlockGrid.instance.cell_size / BlockGrid.SUB_GRID_SIZE * path[0].x - BlockGrid.instance.sizeX * 0.5f;
        pos.y = BlockGrid.instance.cell_size / BlockGrid.SUB_GRID_SIZE * path[0].y * -1 + BlockGrid.instance.sizeY * 0.5f;
        var lastParent = GenerateQuad(pos, linesParent.transform);
        var quad = lastParent.GetComponent<CustomRawImage>();
        quad.SetLength(0, 1);
        quad.angolo = false;

        // movingAxis is the vector index that changes along the current run: 0 means x changes
        // (horizontal), 1 means y changes (vertical).
        int movingAxis = 0;

        count = 0;

        //initial segment of the line and direction
        if (path[0].x == path[1].x) {
            movingAxis = 1;
            quad.material = verticalLineMat;
            quad.direction = path[0].y < path[1].y ? 2 : 3;
        }
        else {
            quad.material = horizontalLineMat;
            quad.direction = path[0].x < path[1].x ? 0 : 1;
        }
        MarkCell(path[0]);

        // Each pass handles the step from path[i] to path[i + 1]. A change in the other coordinate
        // is a turn; otherwise the current quad grows. Because the first axis is taken from the
        // first step, i = 0 is never a turn, so path[i - 1] is only read from i = 1 on.
        for (int i = 0; i < (path.Count - 1); i++) {
            var angle = false;
            if (path[i + 1][(movingAxis + 1) % 2] != path[i][(movingAxis + 1) % 2]) {
                angle = true;
            }

            if (angle) {
                // Trims the sub-cell the straight quad grew into the turn cell, where the corner
                // will sit. A run still longer than 1 keeps its quad; otherwise the else branch
                // makes that quad the corner.
                var dim = lastParent.GetComponent<RectTransform>().sizeDelta;
                dim[movingAxis] -= BlockGrid.instance.cell_size / BlockGrid.SUB_GRID_SIZE;
                if (dim[movingAxis] > 1f) {
                    lastParent.GetComponent<RectTransform>().sizeDelta = dim;

                    // Reverses, for the trimmed sub-cell, the position shift each negative
                    // straight step applied, with the same sign flip for y.
                    if (Mathf.Sign(path[i][movingAxis] - path[i - 1][movingAxis]) == -1) { // muovendo verso il basso o la sinistra il riquadro era inizializzato nel posto sbagliato
                        var v = lastParent.transform.localPosition;
                        v[movingAxis] += BlockGrid.instance.cell_size / BlockGrid.SUB_GRID_SIZE * (movingAxis == 0 ? 1 : -1);
                        lastParent.transform.localPosition = v;
                    }

                    quad.Decrement();
                    pos.x = BlockGrid.instance.cell_size / BlockGrid.SUB_GRID_SIZE * path[i].x - BlockGrid.instance.sizeX * 0.5f;
                    pos.y = BlockGrid.instance.cell_size / BlockGrid.SUB_GRID_SIZE * path[i].y * -1 + BlockGrid.instance.sizeY * 0.5f;
                    lastParent = GenerateQuad(pos, linesParent.transform);
                    quad = lastParent.GetComponent<CustomRawImage>();

                    // The corner covers the current step's range, length - 1 to length, and leaves
                    // length unchanged.
                    quad.SetLength(length - 1, length);
                    quad.angolo = true;
                    quad.direction = (movingAxis + 1) % 2;

                    MarkCell(path[i]);

                    // assigment of curved lines
                    if (movingAxis == 1) {
                        if (path[i - 1].y > path[i].y) {
                            if (path[i + 1].x > path[i].x) {
                                quad.material = curvedLineMat2;
                            }
                            else {
                                quad.material = curvedLineMat1;
                            }
                        }
                        else {
                            if (path[i + 1].x > path[i].x) {
                                quad.material = curvedLineMat4;
                            }
                            else {
                                quad.material = curvedLineMat3;
                            }
                        }
                    }
                    else {
                        if (path[i - 1].x > path[i].x) {
                            if (path[i + 1].y > path[i].y) {
                                quad.material = curvedLineMat2;
                            }
                            else {
                                quad.material = curvedLineMat4;
                            }
                        }
                        else {
                            if (path[i + 1].y > path[i].y) {
                                quad.material = curvedLineMat1;
                            }
                            else {
                                quad.material = curvedLineMat3;
                            }
                        }
                    }

                }
                else {
                    //se troppo corto riquadro a U o cubetto
                    MarkCell(path[i]);
                    quad.angolo = true;
                    quad.direction = (movingAxis + 1) % 2;

                    if (movingAxis == 1) {
                        if (path[i - 1].y > path[i].y) {
                            if (path[i + 1].x > path[i].x) {
                                lastParent.GetComponent<RawImage>().material = curvedLineMat2;
                            }
                            else {
                                lastParent.GetComponent<RawImage>().material = curvedLineMat1;
                            }
                        }
                        else {
                            if (path[i + 1].x > path[i].x) {
                                lastParent.GetComponent<RawImage>().material = curvedLineMat4;
                            }
                            else {
                                lastParent.GetComponent<RawImage>().material = curvedLineMat3;
                            }
                        }
                    }
                    else {
                        if (path[i - 1].x > path[i].x) {
                            if (path[i + 1].y > path[i].y) {
                                lastParent.GetComponent<RawImage>().material = curvedLineMat2;
                            }
                            else {
                                lastParent.GetComponent<RawImage>().material = curvedLineMat4;
                            }
                        }
                        else {
                            if (path[i + 1].y > path[i].y) {
                                lastParent.GetComponent<RawImage>().material = curvedLineMat1;
                            }
                            else {
                                lastParent.GetComponent<RawImage>().material = curvedLineMat3;
                            }
                        }
                    }
                }

                // The other axis now moves, and a new straight quad starts at path[i + 1], because
                // the turning step has already reached it; that step also counts toward length.
                movingAxis = (movingAxis + 1) % 2;

                if (i < path.Count - 1) {
                    pos.x = BlockGrid.instance.cell_size / BlockGrid.SUB_GRID_SIZE * path[i + 1].x - BlockGrid.instance.sizeX * 0.5f;
                    pos.y = BlockGrid.instance.cell_size / BlockGrid.SUB_GRID_SIZE * path[i + 1].y * -1 + BlockGrid.instance.sizeY * 0.5f;
                    //next quad
                    lastParent = GenerateQuad(pos, linesParent.transform);
                    quad = lastParent.GetComponent<CustomRawImage>();
                    if (movingAxis == 0) {
                        quad.material = horizontalLineMat;
                    }
                    else {
                        quad.material = verticalLineMat;
                    }
                    quad.angolo = false;
                    if (movingAxis == 0) {
                        quad.direction = path[i].x < path[i + 1].x ? 0 : 1;
                    }
                    else {
                        quad.direction = path[i].y < path[i + 1].y ? 2 : 3;
                    }
                    ++length;
                    quad.SetLength(length - 1, length);
                }
            }
            else {
                var dim = lastParent.GetComponent<RectTransform>().sizeDelta;
                dim[movingAxis] += BlockGrid.instance.cell_size / BlockGrid.SUB_GRID_SIZE;
                lastParent.GetComponent<RectTransform>().sizeDelta = dim;
                // Cells are blocked from the third straight step onward; the counter restarts only
                // at the start and at each turn, so the two cells after them stay walkable.
                if (++count >= 3) {
                    PathFinder.singleton().SetWalkable(path[i], false);
                }

                // On a step toward lower coordinates the grown quad is shifted one sub-cell along
                // the travel direction: minus in x, plus in y because local y is negated.
                if (Mathf.Sign(path[i + 1][movingAxis] - path[i][movingAxis]) == -1) {// muovendo verso il basso o la sinistra il riquadro era inizializzato nel posto sbagliato
                    var v = lastParent.transform.localPosition;
                    v[movingAxis] -= BlockGrid.instance.cell_size / BlockGrid.SUB_GRID_SIZE * (movingAxis == 0 ? 1 : -1);
                    lastParent.transform.localPosition = v;
                }
                ++length;
                quad.Increment();
            }
        }
    }

    /// <summary>
    /// Removes every activeLinks entry whose key or value is link.IN, collecting them first because
    /// a dictionary can't change while it is being enumerated. After both slots are unlinked and
    /// the quads destroyed, UpdateGrid runs and RecreateLinks clears and rebuilds all drawn lines.
    /// </summary>
    public void Delete(Link link) {
        List<LinkSlot> tmp = new List<LinkSlot>();
        foreach (var k in LinkManager.activeLinks.Keys) {
            if (k == link.IN) {
                tmp.Add(k);
            }
            if (LinkManager.activeLinks[k] == link.IN) {
                tmp.Add(k);
            }
        }
        foreach (var k in tmp) {
            LinkManager.activeLinks.Remove(k);
        }

        link.IN.Linked(false);
        link.OUT.Linked(false);

        Destroy(link.gameObject);
        lines.Remove(link);
        BlockGrid.instance.UpdateGrid();
        LinkManager.RecreateLinks();

    }

    /// <summary>
    /// Only the quads and the list are cleared; activeLinks and cell walkability stay as they are.
    /// </summary>
    public void Reset() {
        foreach(var l in lines) {
            Destroy(l.gameObject);
        }
        lines.Clear();
    }
}
