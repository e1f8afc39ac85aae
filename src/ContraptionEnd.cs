/*
 * A marker gizmo that stores a Path and a vertical position; making it obsolete also makes that
 * path obsolete, and its Update does nothing.
 */
using UnityEngine;

using JalneRen;

public class ContraptionEnd : Gizmo
{
    private Path _path;

    public ContraptionEnd() : base(GizmoTypes.ContraptionEnd)
    {
    }

    public void SetupContraptionEnd(Path path, float y)
    {
        _path = path;
        this.y = y;
    }

    public override void SetObsolete()
    {
        base.SetObsolete();
        path.SetObsolete();
    }

    public override void Update()
    {
    }

    public Path path
    {
        get { return _path; }
    }
}
