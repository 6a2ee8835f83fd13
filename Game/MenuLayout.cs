/*
 * Builds a menu layout from a comma-separated spec of direction, horizontal and vertical pinning,
 * top-left x and y, width, height and spacing, and AutoScale can then double the sizes once.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuLayout
{
    public LayoutType buttonLayout;
    public HorizontalPinning horizontalPinning;
    public VerticalPinning verticalPinning;
    public Vector2 topLeft;
    public int width;
    public int height;
    public int spacing;
    private bool rescaled;

    public MenuLayout(string spec)
	{
		buttonLayout = LayoutType.horizontal;
		horizontalPinning = HorizontalPinning.center;
		verticalPinning = VerticalPinning.middle;
		topLeft = new Vector2(-240, -56);
		width = 480;
		height = 24;
		spacing = 8;
		
		// Any field count other than eight keeps every default above.
		var args = spec.Split(","[0]);
        if (args.Length == 8)
        {
            // Unrecognized words keep the defaults: anything but "vertical" stays horizontal.
            if (args[0] == "vertical") buttonLayout = LayoutType.vertical;
            switch (args[1])
            {
                case "left":
                    horizontalPinning = HorizontalPinning.left;
                    break;
                case "right":
                    horizontalPinning = HorizontalPinning.right;
                    break;
            }
            switch (args[2])
            {
                case "top":
                    verticalPinning = VerticalPinning.top;
                    break;
                case "bottom":
                    verticalPinning = VerticalPinning.bottom;
                    break;
            }
            // int.Parse throws FormatException on a non-numeric field such as "a".
            topLeft = new Vector2(int.Parse(args[3]), int.Parse(args[4]));
            width = int.Parse(args[5]);
            height = int.Parse(args[6]);
            spacing = int.Parse(args[7]);
        }
    }

    public virtual void AutoScale()
	{
		// The flag limits doubling to once, e.g. width 480 becomes 960 on a 640-wide screen; below
		// 640 nothing changes, so a later call may still scale.
		if (!rescaled && Screen.width >= 640)
		{
			width *= 2;
			height *= 2;
			spacing *= 2;
			topLeft *= 2;
			rescaled = true;
		}
	}
}
