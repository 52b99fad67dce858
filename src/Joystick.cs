/*
 * Empty component: its Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Joystick : MonoBehaviour {

 
  
    void Start()
    {
       
    }
  
    void Update()
    {

    }
}
