/*
 * Component holding a suit's id, name, details, type, badge and default locked state.
 */
using System;
using UnityEngine;
public class Suit : MonoBehaviour
{
	public string Id;
	
	public string Name;

	public string Details;
	
	public SuitType Type;
	
	public Badge Badge;
	
	public bool DefaultLocked = true;
}
