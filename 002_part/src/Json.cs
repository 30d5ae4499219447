/*
 * Holds three public string fields, code, msg and info, with no behaviour.
 */
using UnityEngine;
public class Json
{
	public string code;
	public string msg;
	public string info;
}
