/*
 * An empty component: it adds no fields, methods or behaviour.
 */
using UnityEngine;

public class Building : MonoBehaviour {
}
