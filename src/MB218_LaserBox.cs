/*
 * Swaps this box for a laser box at the same spot, records it in LaserBox, destroys itself and
 * plays both drop sounds.
 */
using UnityEngine;

public class MB218_LaserBox : MonoBehaviour
{
    public GameObject BoxObj;
    public MB218_Attack MB_Atk;
    public void CreateBox()
    {
        GameObject laserBox = Instantiate(BoxObj, transform.position, Quaternion.identity);
        MB_Atk.LaserBox.Add(laserBox);
        Destroy(this.gameObject);
        SoundManager.me.TH2CubeDrop1();
        SoundManager.me.TH2CubeDrop2();
    }
}
