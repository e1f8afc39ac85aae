/*
 * Handles the Android back (Escape) key with a stack of screen states and a separate stack of back
 * delegates. Callers use the static methods, which reach one scene instance. SetStateWithDelegate
 * pushes a state and a delegate together, but PopStack removes only the top delegate. If no
 * delegate is stacked, or chartboostUp is set, back sends the app to the background. Start must
 * run before any static call, because it creates the stacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class NoodleBackHandler : MonoBehaviour 
{
	public enum State {
		BOOT_BASE,
		TITLE_SCREEN,
		OVERLAY_POPUP,
		GAME_SCREEN,
		MORE_GAMES
	};
	
	public delegate void BackDelegate ();
	
	private Stack<State> stateStack;
	private Stack<BackDelegate> delegateStack;
	private Dictionary<State,BackDelegate> _backHandlers;
	
	/// <summary>
	/// While this is true, back skips the delegates and backgrounds the app.
	/// </summary>
	public bool chartboostUp;
	
	// Singleton instance stuff
	private static NoodleBackHandler _instance;
	public static NoodleBackHandler Instance
	{
		get
		{
			if ( _instance == null )
			{
				// Searches the scene on each access until an instance is found.
				_instance = FindObjectOfType<NoodleBackHandler>();
			}
			return _instance;
		}
	}
	
	public static State GetState() {
        // Peek throws on an empty stack; Start pushes BOOT_BASE and no code here pops states.
        return Instance.getState ();
    }
	
	public static void PopStack () {
        Instance.popStack ();
    }
	
	public static void SetStateWithDelegate ( State state, BackDelegate delegit ) {
    	Instance.setState ( state );
    	Instance.pushDelegate ( delegit );
    }
	
	private void Update() {
        if(Input.GetKeyUp(KeyCode.Escape))
		{
            if(!chartboostUp && delegateStack.Count > 0) {
                // Peek leaves the delegate in place, so PopStack must be called to unwind a level.
                BackDelegate todo = delegateStack.Peek();
                Debug.Log("********NoodleBackHandler back pressed");
                if(todo != null) {
                    todo.Invoke();
                }
                Debug.Log("Final State: " + getState().ToString());
            } else {
                AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call<bool>("moveTaskToBack", true);
            }
        }
    }
	
	protected void Start () {
		Debug.Log("********NoodleBackHandler Init");
        stateStack = new Stack<State>();
        delegateStack = new Stack<BackDelegate>();
        _backHandlers = new Dictionary<State,BackDelegate>(Enum.GetValues(typeof(State)).Length);
        chartboostUp = false;
        // Keeps the stacks alive across scene loads.
        DontDestroyOnLoad(gameObject);
        setState(State.BOOT_BASE);
    }

    private State getState () {
        return stateStack.Peek();
    }
	
	private void popStack () {
        if(delegateStack.Count > 0) {
            delegateStack.Pop();
        }
    }

    private void setState ( State state ) {
    	Debug.Log("NoodlebackHandler setSate: " + state );
        stateStack.Push ( state );
    }

    private void pushDelegate ( BackDelegate delegit ) {
        delegateStack.Push(delegit);
    }
}
