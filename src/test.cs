/*
 * Adds a BeginDrag entry to the assigned EventTrigger at Start, so starting a drag on that object
 * writes a debug log line.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class test : MonoBehaviour {

	public EventTrigger e;
	void Update()
	{

	}
	void Start () {
		AddTriggersListener(e, EventTriggerType.BeginDrag, data =>
		{
			LogTrigger();
		});
	}

	void LogTrigger()
	{
		Debug.Log("aaa");
	}
	//添加EventTrigger中对应的对象
	void AddTriggersListener(EventTrigger obj, EventTriggerType eventType, UnityEngine.Events.UnityAction<BaseEventData> action)
	{
		// The new entry is added alongside any entries already set on the trigger.
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.callback.AddListener(action);
		entry.eventID = eventType;
		obj.triggers.Add(entry);
	}
}
