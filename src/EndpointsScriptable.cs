/*
 * A ScriptableObject asset holding its list of Endpoint entries in Data.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndpointsScriptable : ScriptableObject
{
    public List<Endpoint> Data;
}
