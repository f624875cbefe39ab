/*
 * Runs a modal alert whose buttons are picked by mouse raycasts through its own camera and
 * recoloured through SetVColor. While touchManager.isAlerting is true, Update greys the button
 * pressed. On release over a button, it flashes that button and writes its buttonName to the
 * static TouchManager.alertResult. disableHightlight is set on that release and stays set until
 * init clears it, so each alert should begin with init, which also triggers every entry of
 * vectorButtonList. Start records the camera's near and far screen edges and disables the camera.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class AlertManager : MonoBehaviour
{
    public RaycastHit[] hits;

    public RaycastHit hit;

    public Touch evt;

    private Ray ray;

    public TouchManager touchManager;

    public Camera alertCamera;

    /// <summary>
    /// Set to the button under the pointer at press; the release handling does not read it.
    /// </summary>
    public AlertButtonScript startHitObject;

    public AlertButtonScript hitscript;

    public AlertButtonScript hitFileLoadScript;

    public Vector3 startMovingPos;

    public Vector3 movePos;

    public Vector3 SmovePos;

    public Vector3 slideStartPos;

    public TextMesh titleText;

    public TextMesh bodyText0;

    public TextMesh bodyText1;

    public AlertButtonScript button0;

    public TextMesh button0txt;

    public GameObject button0go;

    public MeshRenderer button0_border;

    public AlertButtonScript button1;

    public TextMesh button1txt;

    public GameObject button1go;

    public MeshRenderer button1_border;

    public AlertButtonScript button2;

    public TextMesh button2txt;

    public GameObject button2go;

    public MeshRenderer button2_border;

    /// <summary>
    /// Far and near z of the camera's visible ground area, taken from getScreenEdgePosition in
    /// Start.
    /// </summary>
    public float screenTop;

    public float screenBottom;

    public int i;

    public float lowerRange;

    public float upperRange;

    public TriggerVectorRedraw[] vectorButtonList;

    public SetVColor button0v;

    public SetVColor button1v;

    public SetVColor button2v;

    /// <summary>
    /// Once true, highlightButton and unHighLightButtons do nothing, which keeps the release flash
    /// from being overwritten until init clears it.
    /// </summary>
    public bool disableHightlight;

    /// <summary>
    /// 1 while the mouse button is held or was released this frame, otherwise 0.
    /// </summary>
    public int numTouches;

    public AlertManager()
    {
        lowerRange = 28.27729f;
        upperRange = 28.27729f;
    }

    public virtual void Start()
    {
        // Only the z edges are kept: w is the top-right z and y is the bottom-left z.
        Vector4 edges = getScreenEdgePosition();
        screenTop = edges.w;
        screenBottom = edges.y;
        alertCamera.enabled = false;
    }

    /// <summary>
    /// Calls DoTrigger on each listed button, then re-enables highlighting; with an empty list it
    /// only re-enables highlighting.
    /// </summary>
    public virtual void init()
    {
        int index = 0;
        TriggerVectorRedraw[] buttons = vectorButtonList;
        int count = buttons.Length;
        while (index < count)
        {
            buttons[index].DoTrigger();
            index++;
        }

        disableHightlight = false;
    }

    /// <summary>
    /// Coroutine started on release: grey, then white one second later. It sets colours directly,
    /// so it still works while disableHightlight blocks the other colour methods.
    /// </summary>
    public virtual IEnumerator flashButton(SetVColor button)
    {
        button.setColor = Color.grey;
        button.doColor = true;
        yield return new WaitForSeconds(1);
        button.setColor = Color.white;
        button.doColor = true;
    }

    /// <summary>
    /// Resets all three buttons to white, then greys the one that matches by reference; an argument
    /// matching none leaves all three white.
    /// </summary>
    public virtual void highlightButton(SetVColor button)
    {
        if (!disableHightlight)
        {
            unHighLightButtons();
            if (button == button0v)
                button0v.setColor = Color.grey;

            if (button == button1v)
                button1v.setColor = Color.grey;

            if (button == button2v)
                button2v.setColor = Color.grey;

            button2v.doColor = true;
            button0v.doColor = true;
            button1v.doColor = true;
        }
    }

    public virtual void unHighLightButtons()
    {
        if (!disableHightlight)
        {
            button0v.setColor = Color.white;
            button0v.doColor = true;
            button1v.setColor = Color.white;
            button1v.doColor = true;
            button2v.setColor = Color.white;
            button2v.doColor = true;
        }
    }

    /// <summary>
    /// Acts only while an alert is shown. A press that hits a button greys it, a press that misses
    /// clears the highlights, and a release over a button ends the alert; with no button held,
    /// highlights are cleared every frame.
    /// </summary>
    public virtual void Update()
    {
        if (touchManager.isAlerting)
        {
            if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
                numTouches = 1;
            else
                numTouches = 0;

            if (numTouches == 1)
            {
                Vector3 mousePosition = Input.mousePosition;
                ray = alertCamera.ScreenPointToRay(mousePosition);
                if (Input.GetMouseButtonDown(0))
                {
                    // Casts up to 200 units against layer 13 only, since the mask 1 << 13 has just
                    // that bit set.
                    if (Physics.Raycast(ray, out hit, 200, 1 << 13))
                    {
                        // The button script sits on the collider's parent, while the SetVColor to
                        // grey sits on the collider itself.
                        hitscript = (AlertButtonScript)hit.collider.transform.parent.gameObject.GetComponent(typeof(AlertButtonScript));
                        if (hitscript)
                        {
                            startHitObject = hitscript;
                            highlightButton((SetVColor)hit.collider.gameObject.GetComponent(typeof(SetVColor)));
                        }
                    }
                    else
                    {
                        unHighLightButtons();
                    }
                }

                // The release is judged by whatever lies under the pointer now, so pressing one
                // button and releasing over another reports the second one.
                if (Input.GetMouseButtonUp(0) && 
                    Physics.Raycast(ray, out hit, 200, 1 << 13))
                {
                    hitscript = (AlertButtonScript)hit.collider.transform.parent.gameObject.GetComponent(typeof(AlertButtonScript));
                    if (hitscript)
                    {
                        // Blocks highlight changes so that the next frame's unHighLightButtons
                        // does not reset the flash to white.
                        disableHightlight = true;
                        StartCoroutine(flashButton((SetVColor)hit.collider.gameObject.GetComponent(typeof(SetVColor))));
                        TouchManager.alertResult = hitscript.buttonName;
                    }
                }

                // Returning here skips the unhighlight below while the button is held or was just
                // released.
                return;
            }

            unHighLightButtons();
        }
    }

    /// <summary>
    /// Projects the viewport corners to a depth equal to the camera's height, so for a camera
    /// looking straight down they land on the y = 0 plane. Returns (left x, bottom z, right x, top
    /// z).
    /// </summary>
    public virtual Vector4 getScreenEdgePosition()
    {
        float height = alertCamera.transform.position.y;
        Vector3 bottomLeft = alertCamera.ViewportToWorldPoint(new Vector3(0, 0, height));
        Vector3 topRight = alertCamera.ViewportToWorldPoint(new Vector3(1, 1, height));
        return new Vector4(bottomLeft.x, bottomLeft.z, topRight.x, topRight.z);
    }

    public virtual void Main()
    {
    }
}
