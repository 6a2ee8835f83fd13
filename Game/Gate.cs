/*
 * Counts down enemy kills and, the first time the count reaches zero, turns off the gate's
 * electricity effect and collider and reports its area number to the GUI object.
 */
using UnityEngine;

[System.Serializable]
public class Gate : MonoBehaviour
{
    public GameObject ElectricityFX;
    public int Enemies = 10;
    public bool Active;
    public int AreaNumber = 1;
    private GameObject GUI_obj;

    public virtual void Start()
    {
        Active = true;
        GUI_obj = GameObject.Find("GUI");
    }

    public virtual void KilledEnemy()
    {
        Enemies--;
        // Clearing Active means the unlock runs once, even if more kills arrive later.
        if (Enemies <= 0 && Active)
        {
            print("Unlock Gate!");
            Active = false;
            ElectricityFX.SetActiveRecursively(false);
            collider.enabled = false;
            GUI_obj.SendMessage("AreaComplete", AreaNumber);
        }
    }
}
