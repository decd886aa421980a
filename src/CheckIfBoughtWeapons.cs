/*
 * Each time the component is enabled, it shows only those weapon objects whose ids appear in the
 * saved "weapon_package" list. When no list is saved, every object is hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckIfBoughtWeapons : MonoBehaviour
{
    public List<GameObject> weapons_obj = new List<GameObject>();


    private void OnEnable()
    {
        if (ES3.KeyExists("weapon_package"))
        {
            List<int> weapon_pack = ES3.Load<List<int>>("weapon_package");
            foreach (GameObject obj in weapons_obj)
            {
                // The id is the name's last two characters, trimmed. So "Gun 7" yields 7 and
                // "Gun12" yields 12.
                string strObj = obj.name.Substring(obj.name.Length - 2, 2);
                strObj = strObj.Trim();
                int intObj;
                // An object whose name does not end in a number keeps its current active state.
                if (int.TryParse(strObj, out intObj))
                {
                    if (!weapon_pack.Contains(intObj))
                    {
                        obj.SetActive(false);
                    } else
                    {
                        obj.SetActive(true);
                    }
                }
            }
        } else
        {
            foreach (GameObject obj in weapons_obj)
            {
                obj.SetActive(false);
            }
        }        
    }

    void Update()
    {
        
    }
}
