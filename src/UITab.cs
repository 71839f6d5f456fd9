/*
 * Abstract UIComponent base that only holds a reference to a linked UIToggle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public abstract class UITab : UIComponent
{ 
    //Cache
    public UIToggle LinkedToogle {get;set;}

}
