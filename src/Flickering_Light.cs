/*
 * Randomly toggles the attached light on and off each frame, making it flicker.
 */
using System;
using UnityEngine;

[Serializable]
public class Flickering_Light : MonoBehaviour
{


    public void Start ()
    {

    }



    public void Update()
    {
        // Random.value lies in 0 to 1, so roughly one frame in ten flips the light.
        if(UnityEngine.Random.value > 0.9f) {
          light.enabled = !light.enabled;
        }
    }


}
