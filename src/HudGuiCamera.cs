/*
 * Empty component whose only behavior comes from its Singleton base.
 */
using UnityEngine;

public class HudGuiCamera : Singleton<HudGuiCamera> 
{

}
