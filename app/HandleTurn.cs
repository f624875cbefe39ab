/*
 * Links a turnable handle to the playback timeline in both directions. While the timeline plays,
 * AutoRotate sets the handle angle from AudioManager.progressionValue, spread over numRotations
 * full turns across the strip. Otherwise Update lets the handle ease toward a dragged target and
 * turns its accumulated angle back into the x position of the timeline marker. rotationMultiplier
 * counts whole turns by spotting when localEulerAngles.z wraps between frames, and otherGear makes
 * one turn per strip. Init, called from Start, sizes numRotations from the current strip's length.
 */
using UnityEngine;
using System;

#pragma warning disable 618,219,168,108,162

[System.Serializable]
public class HandleTurn : MonoBehaviour{
    public float rotspeed=30;
    public Transform otherGear;
    public float StripProp;
    public TouchManager touchManager;
    public Transform rotationCenter;
    public Transform rotationTarget;
    public Transform endHandle;
    public int numRotations=8;
    public float stripProgression;
    public float stripLength;
    public float lastzrotation;
    public int rotationMultiplier;
    public bool isStartingUp;
    
    public virtual void AutoRotate(){
        stripProgression=AudioManager.progressionValue;
        stripLength=AudioManager.stripLength;
        // A strip length of exactly 1 is replaced by the audio manager's end time range, both in
        // the shared static and in the local copy.
        if(stripLength==1){
        AudioManager.stripLength=touchManager.audioManager.getEndTimeRange();
        stripLength=AudioManager.stripLength;
        }
        Vector3 handleAngles=transform.localEulerAngles;
        // The clamped fraction spreads the strip over all turns; for example, progression 5 of
        // length 10 with 8 rotations gives -0.5*360*8 = -1440 degrees.
        handleAngles.z=-Mathf.Clamp01((stripProgression/stripLength))*360*numRotations;
        transform.localEulerAngles=handleAngles;
        rotationTarget.position=endHandle.position;
        // The centre looks at the handle, using the centre-to-target vector as its up, so the
        // centre's rotation follows the handle.
        rotationCenter.LookAt(transform,(rotationCenter.position-rotationTarget.position));
        if(touchManager.audioManager.currentStrip.beatsPerMinute>0){
        // With a positive tempo, a marker past the end jumps back to 0 and the turn count resets.
        // The else below belongs to the tempo check, so the wrap below 0 runs only when
        // beatsPerMinute is 0 or less.
        if(touchManager.timeLineTarget.localPosition.x>(AudioManager.stripLength*touchManager.audioManager.xoffsetval)){
        touchManager.audioManager.StartTimelineMove=true;
        Vector3 timelinePosition=touchManager.timeLineTarget.localPosition;
        timelinePosition.x=0;
        touchManager.timeLineTarget.localPosition=timelinePosition;
        rotationMultiplier=0;
        }}else if(touchManager.timeLineTarget.localPosition.x<0){
        touchManager.audioManager.StartTimelineMove=true;
        Vector3 timelinePosition=touchManager.timeLineTarget.localPosition;
        timelinePosition.x=(AudioManager.stripLength*touchManager.audioManager.xoffsetval);
        touchManager.timeLineTarget.localPosition=timelinePosition;
        rotationMultiplier=numRotations;
        }
        // Detects that the angle wrapped past 0 or 360. For example, last 10 and now 350 gives
        // -340, so the count rises and (m*360 - z) stays continuous: m*360-10 becomes
        // (m+1)*360-350 = m*360+10.
        if((lastzrotation-transform.localEulerAngles.z)< -180){
        rotationMultiplier+=1;
        }else if((lastzrotation-transform.localEulerAngles.z)> +180){
        rotationMultiplier-=1;
        }
        // A count above numRotations wraps back to the first turn.
        if(rotationMultiplier>numRotations){
        rotationMultiplier=1;
        }
        lastzrotation=transform.localEulerAngles.z;
        Vector3 gearAngles=otherGear.localEulerAngles;
        // Unlike the handle, the gear angle is not clamped and makes one full turn per strip.
        gearAngles.z=(((stripProgression/stripLength))*360);
        otherGear.localEulerAngles=gearAngles;
    }
    
    public virtual void Init(){
        rotationTarget.position=endHandle.position;
        Vector3 handleAngles=transform.localEulerAngles;
        handleAngles.z=0;
        transform.localEulerAngles=handleAngles;
        lastzrotation=transform.localEulerAngles.z;
        // Strips of size 15 give 8 turns per 26 units of length, and others give 8 per 46.5. For
        // example, length 60 at size 15 gives ceil(2.31)=3, so 24 rotations.
        if(touchManager.audioManager.currentStrip.stripSize==15){
        numRotations=(8*Mathf.CeilToInt((touchManager.audioManager.currentStrip.stripLength/26f)));
        }else{
        numRotations=(8*Mathf.CeilToInt((touchManager.audioManager.currentStrip.stripLength/46.5f)));
        }
    }
    
    public virtual void  Start (){
        Init();
    }
    
    public virtual void Update(){
        // Nothing moves until the player is playing, strip data and pins are set up, and no strip
        // is loading.
        if(!touchManager.isPlaying){
        return;
        }
        if(!touchManager.playerCameraScript.haveSetStripData){
        return;
        }
        if(AudioManager.waitingForStripLoad){
        return;
        }
        if(!touchManager.playerCameraScript.haveSetupPins){
        return;
        }
        if((touchManager.doTimelinePlay==true)){
        rotspeed=(touchManager.audioManager.currentStrip.beatsPerMinute*30);
        AutoRotate();
        }else{
        if(AudioManager.stripLength==1){
        AudioManager.stripLength=touchManager.audioManager.getEndTimeRange();
        }
        rotationCenter.LookAt(transform,(rotationCenter.position-rotationTarget.position));
        // In manual mode the handle turns toward the centre's rotation at up to 500 degrees per
        // second.
        transform.rotation=Quaternion.RotateTowards(transform.rotation,rotationCenter.transform.rotation,(500*Time.deltaTime));
        if((lastzrotation-transform.localEulerAngles.z)< -180){
        rotationMultiplier+=1;
        }else if((lastzrotation-transform.localEulerAngles.z)> +180){
        rotationMultiplier-=1;
        }
        Vector3 timelinePosition=touchManager.timeLineTarget.localPosition;
        // Maps turns to marker position. For example, multiplier 2, z 180 and 8 rotations give
        // (720-180)/2880 = 0.1875 of (stripLength+0.01)*xoffsetval, minus 0.01.
        timelinePosition.x=((((((rotationMultiplier*360)-transform.localEulerAngles.z)/(360*numRotations))*(AudioManager.stripLength+0.01f))*touchManager.audioManager.xoffsetval)-0.01f);
        touchManager.timeLineTarget.localPosition=timelinePosition;
        // Going 0.15 past the end wraps to -0.01 with the count at 1, and going below -0.15 wraps
        // to 0.1 before the end with the count at numRotations.
        if(touchManager.timeLineTarget.localPosition.x>=((AudioManager.stripLength*touchManager.audioManager.xoffsetval)+0.15f)){
        touchManager.audioManager.StartTimelineMove=true;
        timelinePosition=touchManager.timeLineTarget.localPosition;
        timelinePosition.x=-0.01f;
        touchManager.timeLineTarget.localPosition=timelinePosition;
        rotationMultiplier=1;
        }else if(touchManager.timeLineTarget.localPosition.x<=-0.15f){
        touchManager.audioManager.StartTimelineMove=true;
        timelinePosition=touchManager.timeLineTarget.localPosition;
        timelinePosition.x=((AudioManager.stripLength*touchManager.audioManager.xoffsetval)-0.1f);
        touchManager.timeLineTarget.localPosition=timelinePosition;
        rotationMultiplier=numRotations;
        }
        lastzrotation=transform.localEulerAngles.z;
        stripProgression=AudioManager.progressionValue;
        stripLength=AudioManager.stripLength;
        // The gear is only updated once progression is positive.
        if(stripProgression>0){
            Vector3 gearAngles=otherGear.localEulerAngles;
            gearAngles.z=(((stripProgression/stripLength))*360);
            otherGear.localEulerAngles=gearAngles;
        }
        // isStartingUp is cleared only here, in the manual branch.
        isStartingUp=false;
        }
    }
    
    public virtual void Main(){
    }
    
    public HandleTurn(){
    }
    
}
