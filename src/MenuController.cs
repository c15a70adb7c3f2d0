/*
 * Runs the animated main menu. Start caches the screen size, scales the four GUI font sizes to it,
 * puts a random texture on the player and rival body materials, shows one of three wing children,
 * and leaves only Camera1 on. Update then moves through the three cameras in turn on a repeating
 * 9-second timer. OnGUI draws the title and four buttons. Each button spawns the push sound prefab
 * and starts a coroutine that waits half a second before quitting or loading a scene.
 */
using System;
using UnityEngine;
using System.Collections;

public class MenuController : MonoBehaviour {
      
    public GameObject pushSound; 
    
    public Material CarBody_M_Material;
    public Texture[] CarBody_M_Texture;
    public GameObject car_M_Wings;
    
    public Material RivalBody_M_Material;
    public Texture[] RivalBody_M_Texture;
   
    public Camera Camera1;
    public Camera Camera2;
    public Camera Camera3;
    
    private float timer = 0;
    
    private int sw;
    private int sh;
    
    public GUIStyle labelStyle1;
    public GUIStyle labelStyle2;
    public GUIStyle labelStyle3;
    public GUIStyle labelStyle4;
    
    // Use this for initialization
    public virtual void  Start (){
        // The size is read once here, so the layout and font sizes do not follow later resolution
        // changes.
        sw = Screen.width;
        sh = Screen.height;
        
        // Sizes are based on a 480-pixel-tall screen and use integer division. For example, sh =
        // 1080 gives 28*1080/480 = 63 and 88*1080/480 = 198.
        labelStyle1.fontSize = 28*sh/480;
        labelStyle2.fontSize = 88*sh/480;
        labelStyle3.fontSize = 22*sh/480;
        labelStyle4.fontSize = 88*sh/480;

        // The integer Range excludes its upper bound and yields 0 to 3, so both texture arrays
        // need at least four entries.
        int ran1 = UnityEngine.Random.Range(0,4);//random Material
        CarBody_M_Material.mainTexture = CarBody_M_Texture[ran1];
        
        int ran2 = UnityEngine.Random.Range(0,3);//random wings
        String[] wingName = {"wing1","wing2","wing3"};
              
        // Only the chosen wing's renderer is switched on here. The other wings keep whatever state
        // they have in the scene.
        car_M_Wings.transform.FindChild(wingName[ran2]).gameObject.renderer.enabled = true;
        
        int ran3 = UnityEngine.Random.Range(0,4);//random Rival Material
        RivalBody_M_Material.mainTexture = RivalBody_M_Texture[ran3];
        
        Camera2.camera.enabled = false;
        Camera3.camera.enabled = false;
    }
    
    // Update is called once per frame
    public virtual void  Update (){  
        timer += Time.deltaTime; 
        // The timer goes back to exactly 0 once it passes 9, so the part above 9 is dropped.
        if ( timer > 9 ) { timer = 0; }
        
        // Each camera gets a 3-second slice. For example, timer 4.2 falls in the second branch and
        // only Camera2 renders.
        if ( timer < 3 ) {
            Camera1.camera.enabled = true;
            Camera2.camera.enabled = false;
            Camera3.camera.enabled = false;
        }
        else if ( timer < 6 ) {
            Camera1.camera.enabled = false;
            Camera2.camera.enabled = true;
            Camera3.camera.enabled = false;
        }
        else {
            Camera1.camera.enabled = false;
            Camera2.camera.enabled = false;
            Camera3.camera.enabled = true;
        }      
    }
    
    public virtual void  OnGUI (){   
        
    // The labelStyle4 copy is drawn first, 5 pixels right and down, so the labelStyle2 title drawn
    // next sits on top of it.
    GUI.Label(new Rect(sw * 1/20 + 5 , sh * 5/50 + 5, 0, 0), "Rally Drift Racing 3D" , labelStyle4);
    GUI.Label(new Rect(sw * 1/20 , sh * 5/50, 0, 0), "Rally Drift Racing 3D" , labelStyle2);
    
    GUI.Label(new Rect(sw * 1/2 , sh * 49/50, 0, 0), "DorraVan" , labelStyle3);
         
     
      // Buttons are sw/6 wide at three quarters of the screen height, placed at 1/6 to 4/6 of the
      // width. For example, sw = 800 puts EXIT at x = 133.
      if ( GUI.Button( new Rect(sw * 1/6 , sh * 6/8 , sw * 1/6 , sh * 1/8) ,"EXIT" , labelStyle1 ) ) {
            Instantiate(pushSound, new Vector3(0,0,0), Quaternion.identity);
            StartCoroutine(GoExit());
      }
    
      if ( GUI.Button( new Rect(sw * 2/6 , sh * 6/8 , sw * 1/6 , sh * 1/8) ,"TRAINING" , labelStyle1 ) ) {
            Instantiate(pushSound, new Vector3(0,0,0), Quaternion.identity);
            StartCoroutine(GoTraining());         
      }
      
      if ( GUI.Button( new Rect(sw * 3/6 , sh * 6/8 , sw * 1/6 , sh * 1/8) ,"GARAGE" , labelStyle1 ) ) {
            Instantiate(pushSound, new Vector3(0,0,0), Quaternion.identity);
            StartCoroutine(GoGarage());
      }
    
      if ( GUI.Button( new Rect(sw * 4/6 , sh * 6/8 , sw * 1/6 , sh * 1/8) ,"GO RACE" , labelStyle1 ) ) {
            Instantiate(pushSound, new Vector3(0,0,0), Quaternion.identity);
            StartCoroutine(GoSabMenu());        
      }
    }
    
    public virtual IEnumerator  GoExit (){
        // The same half-second wait comes before every scene change or quit.
        yield return new WaitForSeconds (0.5f);
        Application.Quit();
    }
    
     public virtual IEnumerator  GoTraining (){
        yield return new WaitForSeconds (0.5f);
        Application.LoadLevel("Training");
    }
    
    public virtual IEnumerator  GoGarage (){
        yield return new WaitForSeconds (0.5f);
        Application.LoadLevel("Garage");
    }
    
    public virtual IEnumerator  GoSabMenu (){
        yield return new WaitForSeconds (0.5f);
        Application.LoadLevel("SabMenu");
    }
}
