/*
 * Declares public fields of several kinds for the Unity inspector, with no behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

namespace weldatix.qhierarchy.example
{
public class ExampleMonoBehaviourScript : MonoBehaviour
{
public GameObject gameObjectProperty;

public Transform transformProperty;

public string stringProperty;

public List<GameObject> listOfGameObjects;
}
}
