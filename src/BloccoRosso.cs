using UnityEngine;

public class BloccoRosso : Block
{
    public override bool CanPlace(int x, int y) { throw new System.NotImplementedException(); }
    public override void Place(int x, int y) { throw new System.NotImplementedException(); }
    public override uint GetBlockType() { throw new System.NotImplementedException(); }
    public override void UpdatePathGrid() { throw new System.NotImplementedException(); }
    public override void SetNext(int index, Block nextBlock) { throw new System.NotImplementedException(); }
    public override void LinkCreated(LinkSlot IN, LinkSlot OUT) { throw new System.NotImplementedException(); }
    public override Block[] GetNext() { throw new System.NotImplementedException(); }
}
