/*
 * Singleton MonoBehaviour that hosts coroutines for REST.SendAsync, which starts doAsync by name.
 */
using UnityEngine;
using System.Collections;

public class RESTBehaviour : MonoBehaviour {

    public static RESTBehaviour Instance;

    void Awake () {
        RESTBehaviour.Instance = this.GetComponent<RESTBehaviour>();
    }

    /// <summary>
    /// Hands the request to WebAsync.CheckForMissingURL and waits for it.
    /// </summary>
    private IEnumerator doAsync (REST req) {    
        string message = string.Empty;
        yield return StartCoroutine(
            WebAsync.CheckForMissingURL(req, delegate(string value) {
                message = value;
            })
        );
    }
}
