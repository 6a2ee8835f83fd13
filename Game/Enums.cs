// The game's own enums, each with the members its uses name.

public enum AI_State_Id { idle, charge, flee, faceTarget, faceRandom, walkRandom, patrol, shoot, shoot2, melee, melee2, hiding, popout, hide, shield }

/// <summary>
/// Members take the values 0 upward in the order listed, so always is 0 and the default; inserting
/// a member shifts every later value.
/// </summary>
public enum AI_State_Condition { always, never, destination, noDestination, random25, random50, random75, target, targetInRange, targetInRangeAndArc, targetOutOfRange, targetOutOfAttackArc, targetOutOfVisionArc, noTarget }

/// <summary>
/// none is 0, so a field of this type left at its default reads as none.
/// </summary>
public enum AI_State_Interruption { none, hurt, stunned, dead }

public enum SenseType { vision, hearing, psychic }

public enum ControlType { unknown, button, onOffSwitch, slider, editField, clickable, backdrop, imageButton, animation, imageSlider, label, joystick }

public enum LayoutType { horizontal, vertical }

public enum HorizontalPinning { left, center, right }

public enum VerticalPinning { top, middle, bottom }

public enum TransitionType { none, forward, backward }

public enum UIJoystick { none, keyboard, mouse }

public enum TimerType { CountUp, CountDown }

public enum DisplayType { Seconds, Tenths, Hundreths, MinutesWithSeconds, MinutesWithTenths, MinutesWithHundreths }

public enum FOVDeviceType { None }

/// <summary>
/// Scenes makes one child object per member, named by ToString, so renaming Music or SFX renames
/// those objects.
/// </summary>
public enum AudioType { Music, SFX }
