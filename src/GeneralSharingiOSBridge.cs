/*
 * An empty class that declares no fields, methods or behaviour.
 */
using UnityEngine;
public class GeneralSharingiOSBridge
{ 
}
