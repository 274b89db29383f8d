/*
 * Keeps one control's key mapping in sync with a dropdown. UpdateCurrentMap turns a dropdown
 * choice into a VirtualKeyCode, carrying the mouse buttons as F1 and F2, while "..." reads one
 * typed character from the on-screen keyboard instead. SetMappedKey works the other way and moves
 * the dropdown to the matching option. UpdateText then reports the mapping according to this
 * object's tag: it relabels the button1 or button2 object, or shows a toast for the volume
 * mappers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WindowsInput;

public class MapperFormatter : MonoBehaviour {

    Dropdown drop;
    VirtualKeyCode currentMap;
    static Dictionary<string, int> q;

    void Awake()
    {
        drop = GetComponent<Dropdown>();
    }

    public void UpdateCurrentMap()
    {
        // The option's visible text chooses the key, so a label not listed here leaves currentMap
        // unchanged and only refreshes the text.
        string currentVal = drop.options[drop.value].text;

        switch (currentVal)
        {
            case "UP":
                currentMap = VirtualKeyCode.UP;
                break;
            case "DOWN":
                currentMap = VirtualKeyCode.DOWN;
                break;
            case "LEFT":
                currentMap = VirtualKeyCode.LEFT;
                break;
            case "RIGHT":
                currentMap = VirtualKeyCode.RIGHT;
                break;
            case "ESC":
                currentMap = VirtualKeyCode.ESCAPE;
                break;
            case "RETURN":
                currentMap = VirtualKeyCode.RETURN;
                break;
            case "SHIFT":
                currentMap = VirtualKeyCode.SHIFT;
                break;
            case "SPACE":
                currentMap = VirtualKeyCode.SPACE;
                break;
            case "BACKSPACE":
                currentMap = VirtualKeyCode.BACK;
                break;
            case "LMB":
                currentMap = VirtualKeyCode.F1;
                break;
            case "RMB":
                currentMap = VirtualKeyCode.F2;
                break;
            case "...":
                // The keyboard coroutine sets currentMap and refreshes the text itself once a key
                // is typed, so this returns without calling UpdateText.
                StartCoroutine(ChooseByKeyboard());
                 return;
        }
        UpdateText(false);
    }

    void UpdateText(bool letter)
    {
        // Key names starting with "VK" have the form VK_X, so letter is forced on and only the
        // part after the underscore is shown; VK_A shows as "A". The caller's argument matters
        // only for other names.
        if (currentMap.ToString()[0] == 'V' &&  currentMap.ToString()[1] == 'K')
        {
            letter = true;
        }
        GameObject objToModify;
        // The tag decides which on-screen button is relabelled, and a tag outside these four does
        // nothing.
        if (tag == "Button1_Mapper")
        {
            objToModify = GameObject.FindGameObjectWithTag("button1");

        }
        else if (tag == "Button2_Mapper")
        {
            objToModify = GameObject.FindGameObjectWithTag("button2");
        }
        else if (tag == "VolumeUp_Mapper")
        {
            // F1 and F2 are named LMB and RMB here as well, so the toast matches the button
            // labels.
            Toaster.MakeToast(string.Format("Volume UP Mapped to: {0}", currentMap == VirtualKeyCode.F1 ? "LMB" : currentMap == VirtualKeyCode.F2 ?  "RMB" : currentMap.ToString()));
            return;
        }
        else if (tag == "VolumeDown_Mapper")
        {
            Toaster.MakeToast(string.Format("Volume DOWN Mapped to: {0}", currentMap == VirtualKeyCode.F1 ? "LMB" : currentMap == VirtualKeyCode.F2 ? "RMB" : currentMap.ToString()));
            return;
        }
        else
            return;

        // F1 and F2 stand for the mouse buttons, so they are shown as LMB and RMB before the
        // general naming below.
        if (currentMap == VirtualKeyCode.F1)
        {
            objToModify.GetComponentInChildren<Text>().text = "LMB";
            return;
        }

        else if (currentMap == VirtualKeyCode.F2)
        {
            objToModify.GetComponentInChildren<Text>().text = "RMB";
            return;
        }
        // Other keys show their full enum name, such as UP or RETURN.
        if (letter)
            objToModify.GetComponentInChildren<Text>().text = currentMap.ToString().Split('_')[1];
        else
            objToModify.GetComponentInChildren<Text>().text = currentMap.ToString();
    }

    /// <summary>
    /// The indices must match the dropdown's option order: F1 selects LMB (9) and F2 RMB (10).
    /// </summary>
    void UpdateGUIMap(VirtualKeyCode key)
    {
        switch (key)
        {
            case VirtualKeyCode.UP:
                drop.value = 0;
                break;
            case VirtualKeyCode.DOWN:
                drop.value = 1;
                break;
            case VirtualKeyCode.LEFT:
                drop.value = 2;
                break;
            case VirtualKeyCode.RIGHT:
                drop.value = 3;
                break;
            case VirtualKeyCode.ESCAPE:
                drop.value = 4;
                break;
            case VirtualKeyCode.RETURN:
                drop.value = 5;
                break;
            case VirtualKeyCode.SHIFT:
                drop.value = 6;
                break;
            case VirtualKeyCode.SPACE:
                drop.value = 7;
                break;
            case VirtualKeyCode.BACK:
                drop.value = 8;
                break;
            case VirtualKeyCode.F1:
                drop.value = 9;
                break;
            case VirtualKeyCode.F2:
                drop.value = 10;
                break;
            // A key with no dropdown option leaves the selection where it is and only updates the
            // shown text.
            default:
                UpdateText(false);
                break;
        }
    }
    public VirtualKeyCode GetMappedKey()
    {
        return currentMap;
    }

    public void SetMappedKey(int key)
    {
        // The int passes through ushort first, so only its low 16 bits choose the key.
        currentMap = (VirtualKeyCode)(ushort)key;
        UpdateGUIMap(currentMap);
    }

    IEnumerator ChooseByKeyboard()
    {
        Debug.Log("launching board");
        TouchScreenKeyboard keyboard = new TouchScreenKeyboard(string.Empty, TouchScreenKeyboardType.ASCIICapable, false, false, false, true, "Type a single key you want to map");
        // Polls once per frame until the keyboard holds at least one character, and only the first
        // character is used.
        while (keyboard.text.Length < 1)
        {
            yield return null;
        }
        char typed = char.ToUpper(keyboard.text[0]);
        // The upper-cased character code becomes the key code, so "a" becomes 65, which is VK_A.
        currentMap = (VirtualKeyCode)typed;

        Debug.Log("Mapped to  " + currentMap.ToString());

        // UpdateText tells letter and digit keys by their VK_ names; a space or a mark keeps its
        // whole key name.
        UpdateText(false);
        
        yield return null;
    }


}
