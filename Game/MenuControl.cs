/*
 * Holds one menu control's kind, integer state, command name, comma-split parameters and screen
 * rectangle, and maps type keywords to ControlType values. Type is static and needs no instance,
 * and render is an empty virtual hook.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuControl
{
    public ControlType type;
    public int state;
    public string command;
    public string[] parameters;
    public Rect rect;

    public MenuControl(ControlType controlType, string cmd, string args)
    {
        type = controlType;
        command = cmd;
        // Splits on the comma character, so "a,b" gives ["a","b"] and an empty string gives one
        // empty element.
        parameters = args.Split(","[0]);
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so any string not listed, such as "Button" or
    /// "imagebutton", returns unknown.
    /// </summary>
    public static ControlType Type(string typeString)
    {
        ControlType result = ControlType.unknown;

        switch (typeString)
        {
            case "button":
                result = ControlType.button;
                break;

            // The "toggle" keyword maps to onOffSwitch, not a same-named value.
            case "toggle":
                result = ControlType.onOffSwitch;
                break;

            case "slider":
                result = ControlType.slider;
                break;

            case "editfield":
                result = ControlType.editField;
                break;

            case "clickable":
                result = ControlType.clickable;
                break;

            // adds a graphical backdrop to be rendered into the GUI
            case "backdrop":
                result = ControlType.backdrop;
                break;

            // adds a button
            case "imageButton":
                result = ControlType.imageButton;
                break;

            // adds gif animations        
            case "animation":
                result = ControlType.animation;
                break;

            case "imageSlider":
                result = ControlType.imageSlider;
                break;

            // labels are read-only text
            case "label":
                result = ControlType.label;
                break;
				
			case "joystick":
                result = ControlType.joystick;
                break;
        }

        return result;
    }

    /// <summary>
    /// Does nothing here, so calling it on a plain MenuControl draws nothing.
    /// </summary>
    public virtual void render()
	{
	}
}
