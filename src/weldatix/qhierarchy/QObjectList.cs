/*
 * Keeps three lists of GameObjects: locked, visible in edit mode and invisible in edit mode.
 * Merging appends another instance's lists and keeps any duplicates.
 */
using System.Collections.Generic;
using UnityEngine;

namespace weldatix.qhierarchy
{
public class QObjectList : MonoBehaviour
{
public List<GameObject> lockedObjects = new List<GameObject>();

public List<GameObject> editModeVisibileObjects = new List<GameObject>();

public List<GameObject> editModeInvisibleObjects = new List<GameObject>();

public void merge(QObjectList anotherInstance)
{
lockedObjects.AddRange(anotherInstance.lockedObjects);
editModeVisibileObjects.AddRange(anotherInstance.editModeVisibileObjects);
editModeInvisibleObjects.AddRange(anotherInstance.editModeInvisibleObjects);
}
}
}
