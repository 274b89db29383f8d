using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class DialogHandler : MonoBehaviour {
    public GameObject background;
    public GameObject button1;
    public GameObject button2;
    public GameObject textObj;
    public GameObject loadingIndicator;
    public GameObject dialog;

    //private stuff
    private Action b1Clicked;
    private Action b2Clicked;
    //full sizes of the buttons and their labels, which a two button popup halves from
    private Vector2 button1Size;
    private Vector2 button2Size;
    private Vector2 label1Size;
    private Vector2 label2Size;

    void Awake(){
        button1Size = button1.GetComponent<RectTransform>().sizeDelta;
        button2Size = button2.GetComponent<RectTransform>().sizeDelta;
        label1Size = button1.GetComponentInChildren<Text>(true).GetComponent<RectTransform>().sizeDelta;
        label2Size = button2.GetComponentInChildren<Text>(true).GetComponent<RectTransform>().sizeDelta;
    }

    /// <summary>
    /// Hiding also turns off raycasts on the background so it no longer blocks touches underneath.
    /// </summary>
    public void Disable(){
        background.GetComponent<CanvasGroup>().alpha = 0;
        background.GetComponent<RawImage>().raycastTarget = false;
        dialog.SetActive(false);
    }

    /// <summary>
    /// Blend in a dialog with an option to automatically close and shrink
    /// </summary>
    /// <param name="message">Message multiline must use \n</param>
    /// <param name="buttonMsg">String array of button messages, length 1 or 2.</param>
    /// <param name="loadingIndicatorTime">how long expand or contract loading indicator in seconds. Will not expand if 0</param>
    /// <param name="buttonsPressed">External callters when buyttons are pressed</param>
    /// <param name="autoCloseIn">Seconds until this popup should close, if 0 it wont.</param>
    /// <param name="complete">called when this thing is complete</param>
   
    public IEnumerator Popup(float blendTime, string message, string[] buttonMsg, float loadingIndicatorTime, Action loadingFinished, Action[] buttonsPressed, 
    float autoCloseIn, bool fadeBackground, Action finished ){
        background.SetActive(true);
        background.GetComponent<RawImage>().raycastTarget = true;
        dialog.SetActive(true);
        loadingIndicator.GetComponent<RectTransform>().localScale = new Vector3(0, 1,1);

        textObj.GetComponent<Text>().text = message;
        // Waiting one frame lets the text's layout update its size before the dialog is sized from
        // it.
        yield return new WaitForEndOfFrame();
        
        if(buttonMsg != null){
            if(buttonMsg.Length == 1){
                button1.SetActive(true);
                button1.GetComponentInChildren<Text>().text = buttonMsg[0];
                button1.GetComponent<RectTransform>().sizeDelta = button1Size;
                button1.GetComponentInChildren<Text>().gameObject.GetComponent<RectTransform>().sizeDelta = label1Size;
                button2.SetActive(false);
                if(buttonsPressed != null){
                    b1Clicked = buttonsPressed[0];
                }
                textObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 30);
            }else if(buttonMsg.Length == 2){
                button1.SetActive(true);
                button1.GetComponentInChildren<Text>().text = buttonMsg[0];
                // The width is halved minus 5 from its full value so the two buttons sit side by
                // side with a gap.
                button1.GetComponent<RectTransform>().sizeDelta = new Vector2(button1Size.x/2 - 5, button1Size.y);
                button1.GetComponentInChildren<Text>().gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(label1Size.x, label1Size.y/1.3f);


                button2.SetActive(true);
                button2.GetComponentInChildren<Text>().text = buttonMsg[1];
                button2.GetComponent<RectTransform>().sizeDelta = new Vector2(button2Size.x/2 - 5, button2Size.y);
                button2.GetComponentInChildren<Text>().gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(label2Size.x, label2Size.y/1.3f);

                if(buttonsPressed != null){
                    b1Clicked = buttonsPressed[0];
                    b2Clicked = buttonsPressed[1];
                }
                
            }
            textObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 30);

            Debug.Log("text size: "+textObj.GetComponent<RectTransform>().sizeDelta);
            // The dialog is the text size plus 20 wide and plus 200 tall, leaving room for the
            // buttons below.
            dialog.GetComponent<RectTransform>().sizeDelta = new Vector2(textObj.GetComponent<RectTransform>().sizeDelta.x + 20, textObj.GetComponent<RectTransform>().sizeDelta.y+200);
            
        }else{
            //make the dialog smaller and hide buttons
            button1.SetActive(false);
            button2.SetActive(false);
            dialog.GetComponent<RectTransform>().sizeDelta = new Vector2(textObj.GetComponent<RectTransform>().sizeDelta.x + 50, textObj.GetComponent<RectTransform>().sizeDelta.y+100);
            //make sure textobj is centered
            textObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 5);
        }
        //set the background blending
        StartCoroutine(Blend(true, .2f, background.GetComponent<CanvasGroup>(),0, false, null));
        //show the dialog box
        StartCoroutine(Blend(true, blendTime, dialog.GetComponent<CanvasGroup>(),0, false, null));

        if(autoCloseIn > 0){
            //if we should fade out the CanvasGroups
            StartCoroutine(Blend(false, blendTime/2, dialog.GetComponent<CanvasGroup>(), blendTime+autoCloseIn, false, finished));
            if(fadeBackground){
                // The background starts fading 0.2 s before 2·blendTime+autoCloseIn (2.8 s in the
                // example above). It finishes at 3.0 s and then Disable clears it.
                StartCoroutine(Blend(false, .2f, background.GetComponent<CanvasGroup>(), blendTime + autoCloseIn + blendTime -.2f, false, ()=> Disable()));
            }

        }
        // if should show indicator
        if(loadingIndicatorTime > 0){
            //expand this, then trigger callback "OnComplete"
            StartCoroutine(ExpandLoadingIndicator(loadingIndicatorTime, loadingFinished));
        }
    }

    /// <summary>
    /// After a 0.5 s pause, the width scale grows from 0 to 1 over `time` seconds. It is snapped to
    /// exactly 1 because the last step can overshoot.
    /// </summary>
    private IEnumerator ExpandLoadingIndicator(float time, Action onFinished){
        yield return new WaitForSeconds(.5f);
        while(loadingIndicator.GetComponent<RectTransform>().localScale.x < 1f){            
            loadingIndicator.GetComponent<RectTransform>().localScale +=new Vector3((Time.deltaTime / time), 0, 0);
            yield return 0;
        }
        loadingIndicator.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

        if(onFinished != null){
            onFinished();
        }
    }

    /// <summary>
    /// Blend in or out a canvasGroup
    /// </summary>
    /// <param name="blendIn"></param>
    /// <param name="time"></param>
    /// <param name="group"></param>
    /// <param name="startDelay"></param>
    /// <param name="disableOnFinished"></param>
    /// <param name="onFinished"> Callback when finished</param>
    /// <returns></returns>
    public IEnumerator Blend(bool blendIn, float time, CanvasGroup group, float startDelay, bool disableOnFinished, Action onFinished){
        // Each step changes alpha by deltaTime/time, so a full blend takes about `time` seconds.
        // Alpha is clamped at the end because the last step overshoots.
        yield return new WaitForSeconds(startDelay);
        if(blendIn){
            group.gameObject.SetActive(true);
            while(group.alpha < 1){
                group.alpha += (Time.deltaTime / time);
                yield return 0;
            }
            group.alpha = 1;
        }else{
            //blend out
            group.gameObject.SetActive(true);
            while(group.alpha > 0){
                group.alpha -= (Time.deltaTime / time);
                yield return 0;
            }
            group.alpha = 0;
        }
        if(onFinished != null){
            onFinished();
        }
    }

    /// <summary>
    /// Callbacks are one-shot: they are cleared after running, so a second tap does nothing until
    /// the next Popup sets them.
    /// </summary>
    public void Button1Clicked(){
        if(b1Clicked != null){
            b1Clicked();
        }
        b1Clicked = null;
    }

     public void Button2Clicked(){
        if(b2Clicked != null){
            b2Clicked();
        }
        b2Clicked = null;
    }


}
