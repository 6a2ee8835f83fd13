// Replacement for the EZGUI sprite GUI kit, written from the game's calls: the members the game
// reads and writes, on plain components (no sprites are drawn).
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string Text = string.Empty;
}

public class UIButton : MonoBehaviour
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }

	public CONTROL_STATE controlState;
}

/// <summary>Shows one child panel at a time.</summary>
public class UIPanelManager : MonoBehaviour
{
	public GameObject CurrentPanel;

	/// <summary>Activates the named child panel and dismisses the one shown before.</summary>
	public void BringIn(string panelName)
	{
		Transform panel = transform.FindChild(panelName);
		if (!panel)
		{
			Debug.LogError("No panel " + panelName + " under " + name);
			return;
		}
		if (CurrentPanel && CurrentPanel != panel.gameObject) CurrentPanel.SetActiveRecursively(false);
		CurrentPanel = panel.gameObject;
		CurrentPanel.SetActiveRecursively(true);
	}
}

public class UIStateToggleBtn : MonoBehaviour
{
	public int StateNum;
}

public class UIBtnChangePanel : MonoBehaviour
{
	public bool controlIsEnabled = true;
}

public class UITextField : MonoBehaviour
{
	public string Text = string.Empty;
}
