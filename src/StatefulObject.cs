/// <summary>
/// Создает менеджер, который будет вызывать функцию объекта, хранящую его состояние, перед началом работы.
/// Это применяется для восстановления состояний объектов по прошествии времени (например 10 минут спустя 
/// после закрытия игры игрок её запустил снова, он может не помнить о том, что 10 минут назад закрыл окно и 
/// окно можно открывать и закрывать по своему усмотрению - становится важным установить, что же окно открыто) 
/// </summary>
using UnityEngine;
using StateMachine.Stateful.Action;

[AddComponentMenu("Game/Stateful")]
public class StatefulObject : ManagedObject {

	public string state = "default";

	public override ReferenceLabel associatedReferenceType {
		get {
			return ReferenceLabel.Stateful;
		}
	}

	/// <summary>
	/// Сменить состояние объекта
	/// </summary>
	/// <param name="state">Новое состояние объекта.</param>
	public void ChangeState(string state) {
		// Listeners are told first, then the new state is persisted under the bare instance uid.
		SendMessage("OnChangeState", state);
		Storage.SetString(InstanceUID, state);
	}

    /// <summary>
    /// Bool flags live under a separate "uid.state.name" key, apart from the ChangeState value.
    /// </summary>
    private string GetStateKey(string state) {
        return InstanceUID + ".state." + state;
    }

    /// <summary>
    /// Устанавливает состояние с точки зрения bool.
    /// </summary>
    /// <param name="state">Состояние.</param>
    /// <param name="value">Значение, значение по умолчанию - false.</param>
    public void SetState(string state, bool value) {
        Storage.SetBool(GetStateKey(state), value);
    }

    /// <summary>
    /// Возвращает сохранённое значение состояния как bool
    /// </summary>
    /// <param name="state">Состояние.</param>
    public bool GetBoolState(string state, bool defaultValue = false) {
        return Storage.GetBool(GetStateKey(state), defaultValue);
    }

    public TAction GetAction<TAction>(params string[] arguments) where TAction : StatefulAction {
        return StatefulAction.Load<TAction>(InstanceUID, arguments);
    }
		
	public void Start() {
		// Loading waits for storage; the handler unsubscribes itself after the first run.
		if (Storage.Ready) {
			LoadState();
		} else {
			Storage.OnReady += LoadState;
		}
	}

	/// <summary>
	/// Восстанавливает состояние объекта, выполняя все сохранённые для него действия
	/// </summary>
	public void LoadState() {
        // Saved actions are replayed in load order to rebuild the object's state; one that fails to
        // load is passed over.
        foreach(var action in StatefulAction.LoadAll(InstanceUID)) {
            if (action != null) action.Execute(gameObject);
        }

		Storage.OnReady -= LoadState;
	}

}
