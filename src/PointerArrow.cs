using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps an arrow inside the screen, inset by a 250-pixel margin, and turns it toward a world
/// target.
/// </summary>
public class PointerArrow:MonoBehaviour{
    public Text debugText;
    Vector2 targetWorld;
    float bufferOnScreen;
    float offsetWhenCloseToTargetWorld;
    
    public void SetTarget(Vector2 v2World){
        bufferOnScreen=250f;
        offsetWhenCloseToTargetWorld=3f;//when close enough to target world, for example if arrow was already at the edge of the screen
        targetWorld=new Vector2(v2World.x,v2World.y);
    }

    void Update(){
        PointTowardsTarget();
    }

    void PointTowardsTarget(){
        // The margin is given in pixels and converted to world space every frame, so it keeps the
        // same on-screen size at any camera zoom.
        Vector2 screenLeftDownPointWorld=Camera.main.ScreenToWorldPoint(new Vector3(bufferOnScreen,bufferOnScreen));
        Vector2 screenRightTopPointWorld=Camera.main.ScreenToWorldPoint(new Vector3(Screen.width-bufferOnScreen,Screen.height-bufferOnScreen));
        float clampX=Mathf.Clamp(targetWorld.x,screenLeftDownPointWorld.x,screenRightTopPointWorld.x);
        float clampY=Mathf.Clamp(targetWorld.y,screenLeftDownPointWorld.y,screenRightTopPointWorld.y);
        // When the target is already inside the margin, the arrow is moved 3 world units above it
        // so the direction toward the target is never zero.
        if(clampX==targetWorld.x && clampY==targetWorld.y){
            clampY=targetWorld.y+offsetWhenCloseToTargetWorld; //Otherwise SlerpQuaternion produces NaNs => invalid quaternian which messes up all transform.rotation, all slots will be messed up
        }
        Vector3 newPos=new Vector3(clampX,clampY,transform.position.y);
        transform.localPosition=new Vector3(newPos.x,newPos.y,transform.position.z);//clamped to inside screen. considering camera zoom. z is unaffected
        Vector2 pointerPosition=new Vector2(transform.position.x,transform.position.y);
        Vector2 dirTargetWorldFromArrow=targetWorld-pointerPosition;
        Quaternion quat=Quaternion.AngleAxis(Mathf.Rad2Deg*Mathf.Atan2(dirTargetWorldFromArrow.y,dirTargetWorldFromArrow.x),Vector3.forward);//quaternian built from arrow to target rotation
        float slerpSpeed=1000f;
        // deltaTime*1000 is above 1 at any normal frame rate, so in practice the arrow snaps
        // straight to the target angle.
        transform.rotation=Quaternion.Slerp(transform.rotation,quat,Time.deltaTime*slerpSpeed);
    }
}
