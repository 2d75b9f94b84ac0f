/*
 * Turns two clicks on slots into a link. The first click records the start slot, point and mask.
 * The second checks the pair and, if it passes, stores it, searches a path between the two points
 * and hands the path to LinesBuilder. All state is static, so only one link can be in progress at
 * a time, and RecreateLinks replays the stored pairs with recreating set to skip the new-link
 * checks and bookkeeping.
 */
using System.Collections.Generic;
using UnityEngine;

public class LinkManager {
    static LinkSlot startSlot;
    /// <summary>
    /// Key is the first-clicked slot of each link, value the second.
    /// </summary>
    public static Dictionary<LinkSlot, LinkSlot> activeLinks = new Dictionary<LinkSlot, LinkSlot>();

    static uint currentLinkMask = 0;

    static bool isLinking = false;
    static Vector2 startPoint = new Vector2();

    static bool recreating = false;

    public static void SetLink(Vector2 pos, uint mask, uint blockType, LinkSlot slot) {
        if (isLinking) {
            startSlot.SetActive(false);
            EndLink(pos, blockType, slot);
        }
        else {
            slot.SetActive(true);
            StartLink(pos, mask, slot);
        }

    }

    public static void Discard() {
        if (isLinking) {
            startSlot.SetActive(false);
            startSlot = null;
        }
        isLinking = false;
        TutorialManager.LinkCanceled();
    }

    public static void RecreateLinks() {
        LinesBuilder.instance.Reset();
        recreating = true;
        // EndLink leaves activeLinks untouched while recreating is set, so this enumeration stays
        // valid.
        foreach (var link in activeLinks.Keys) {
            link.ClickCallback(null);
            activeLinks[link].ClickCallback(null);
        }
        recreating = false;
    }

    private static void StartLink(Vector2 start, uint mask, LinkSlot slot) {
        currentLinkMask = mask;
        startPoint = start;
        startSlot = slot;
        isLinking = true;
    }

    /// <summary>
    /// Reopens the slot's cell and its neighbour, one column left for IN and right for OUT, so the
    /// search can reach it.
    /// </summary>
    private static void ResetWalkableLimit(Vector2 p, LinkType type) {
        PathFinder.singleton().SetWalkable(p, true);
        if (type == LinkType.IN)
            p.x -= 1;
        else if (type == LinkType.OUT)
            p.x += 1;
        PathFinder.singleton().SetWalkable(p, true);
    }
    private static void EndLink(Vector2 end, uint blockType, LinkSlot slot) {
        if (!isLinking) return;
        isLinking = false;

        // Same-type slots never link; isLinking is already cleared, so the attempt simply ends.
        if (slot.linkType == LinkType.OUT && startSlot.linkType == LinkType.OUT) {
            return;
        }
        if (slot.linkType == LinkType.IN && startSlot.linkType == LinkType.IN) {
            return;
        }

        if (!recreating && !TutorialManager.LinkCreating(startSlot, slot)) {
            return;
        }

        // Every bit of blockType must be in the start mask: a mask of 0b110 accepts 0b010 but not
        // 0b011.
        if ((currentLinkMask & blockType) == blockType) {

            if (!recreating) {
                if (activeLinks.ContainsKey(startSlot) || activeLinks.ContainsValue(slot)) {
                    return;
                }
            }

            ResetWalkableLimit(startPoint, startSlot.linkType);
            ResetWalkableLimit(end, slot.linkType);
            if (!recreating) {
                activeLinks.Add(startSlot, slot);
                // Both slots get the same order number, then the global counter advances.
                startSlot.orderIdentifier = BlockGrid.globalIndex;
                slot.orderIdentifier = BlockGrid.globalIndex++;
            }

            LinkSlot OUT;
            LinkSlot IN;
            // The search always runs from the IN slot's point to the OUT slot's point, whichever
            // slot was clicked first.
            if (slot.linkType == LinkType.OUT) {
                OUT = slot;
                IN = startSlot;
                PathFinder.singleton().SearchPath(startPoint, end);
            }
            else {
                OUT = startSlot;
                IN = slot;
                PathFinder.singleton().SearchPath(end, startPoint);
            }

            var path = PathFinder.singleton().DrawPath();
            // With a single-point path nothing is drawn, and outside recreation the entry just
            // added is removed.
            if (path.Count == 1) { // must be at least 2
                if (!recreating) activeLinks.Remove(startSlot);
                return;
            }
            LinesBuilder.instance.DrawPath(path, IN, OUT);
            OUT.parentBlock.LinkCreated(IN, OUT);
            IN.Linked(true);
            OUT.Linked(true);
        }else {
            TutorialManager.LinkCanceled();
            Debug.Log("NON COMPATIBILI");
        }
    }
}
