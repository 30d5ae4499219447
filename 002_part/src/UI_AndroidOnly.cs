/*
 * Empty component that carries no fields or behaviour.
 */
using UnityEngine;

public class UI_AndroidOnly : MonoBehaviour
{

}
