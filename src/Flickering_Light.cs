using System;
using UnityEngine;

[Serializable]
public class Flickering_Light : MonoBehaviour
{


    public Flickering_Light()
    {
        
    }

    public void Start ()
    {

    }



    public void Update()
    {
        var enabledValue = true;
        bool flag;
        // Random.value lies in [0,1], so this is true only above 0.9, about one frame in ten.
        flag=!(UnityEngine.Random.value <= 0.9f);
        if(flag) {
          // Inverts the light's current state.
          flag=light.enabled == enabledValue;
          if(flag)
            light.enabled = false;
          else
            light.enabled = true;
        }
    }

    public void Main ()
    {

    }


}
