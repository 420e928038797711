/*
 * Contract requiring a single Delete method from implementing game behaviours.
 */
using UnityEngine;

public interface IGameMonoBehaviour{
    void Delete ();
}
