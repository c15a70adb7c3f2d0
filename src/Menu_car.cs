using UnityEngine;

public class Menu_car : MonoBehaviour {
    
    // Use this for initialization
    public virtual void  Start (){    
    }
    
    // Update is called once per frame
    public virtual void  Update (){
        // Sways between -1 and 1 on x, about one cycle every 6.28 seconds.
        float x = 0 + Mathf.Sin(Time.time*1)*1;
         Vector3 pos = transform.position;
         pos.x = x;
         transform.position = pos;  
    }
}
