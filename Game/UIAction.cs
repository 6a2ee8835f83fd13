/// <summary>
/// Stores a command with comma-split parameters; Description renders "command:" followed by each
/// parameter after a space.
/// </summary>
[System.Serializable]
public class UIAction
{
    public string command;
    public string[] parameters;

    public UIAction(string action, string @params)
    {
        command = action;
        // An empty string yields one empty parameter.
        parameters = @params.Split(new char[] { "," [0] });
    }

    public virtual string Description()
    {
        string a = command + ":";
        for (int i = 0; i < parameters.Length; i++) a += " " + parameters[i];
        return a;
    }
}
