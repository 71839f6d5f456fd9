using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Barcode Event - handles barcode events
/// </summary>
public class BarcodeEvent : BaseEvent
{

    public BarcodeEvent(object code)
    {
        // Throws InvalidCastException unless code is a string or null.
        Code = (string)code;
    }

    public string Code
    {
        get;
        private set;
    }

}
