/*
 * Runs a scenario state machine whose parameter values come from components on this object, and
 * whose current state is kept in Storage under InstanceUID + ".state". BeforeEnter stores the bare
 * state id, AfterEnter stores it with ".done", and SetupDefaultState reads it back on start.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Управление логикой сценария и восстановлением состояния
/// Конечный автомат, у которого состояния - действия, а переходы - условия перехода
/// </summary>
[RequireComponent(typeof(Reference))]
[AddComponentMenu("Game/Logic")]
public class LogicBehaviour : StateMachine.StateMachineBehaviour {
    /// <summary>
    /// Найти действия для данного объекта
    /// </summary>
    public System.Collections.Generic.List<ParameterComponent> validArguments {
        get {
            // Keeps one component per parameter uid of stateMachine. Removing a matched uid from
            // the set skips later components with that uid, as well as any uid that no parameter
            // has. Uids {a, b} with components a, a, c give only the first a.
            var validArguments = new System.Collections.Generic.List<ParameterComponent>();

            if (stateMachine == null) {
                return validArguments;
            }

            var argumentUids = new System.Collections.Generic.HashSet<string>(stateMachine.parameters.Select(p => p.ReferenceUid));

            foreach (var argument in GetComponents<ParameterComponent>()) {
                if (!argumentUids.Remove(argument.referenceUid)) {
                    continue;
                }

                validArguments.Add(argument);
            }

            return validArguments;
        }
    }

    /// <summary>
    /// Инициализация машины состояний
    /// </summary>
    public override void SetupMachine() {
        var parameterComponents = new System.Collections.Generic.Dictionary<string, ParameterComponent>();

        foreach (var validArgument in validArguments) {
            parameterComponents[validArgument.referenceUid] = validArgument;
        }

        var clonedParameters = new System.Collections.Generic.List<StateMachine.NamedParameter>();

        foreach (var parameter in executingStateMachine.parameters) {
            // Instantiate copies each parameter, so the values set below leave the original
            // parameter untouched.
            var clone = Object.Instantiate(parameter);

            if (parameterComponents.ContainsKey(parameter.ReferenceUid)) {
                // Instantiate adds "(Clone)" to names, and only matched clones get it stripped.
                clone.name = parameter.name.Replace("(Clone)", string.Empty);

                // The component must match the parameter's type, or the as cast gives null and
                // reading value throws; other parameter types keep their cloned values.
                if (clone is StateMachine.StringParameter) {
                    (clone as StateMachine.StringParameter).Value = (parameterComponents[parameter.ReferenceUid] as StringParameterComponent).value;
                } else if (clone is StateMachine.ReferenceParameter) {
                    (clone as StateMachine.ReferenceParameter).Value = (parameterComponents[parameter.ReferenceUid] as ReferenceParameterComponent).value;
                } else if (clone is StateMachine.BoolParameter) {
                    (clone as StateMachine.BoolParameter).Value = (parameterComponents[parameter.ReferenceUid] as BoolParameterComponent).value;
                }
            }

            clonedParameters.Add(clone);
        }

        executingStateMachine.parameters.Clear();
        executingStateMachine.parameters.AddRange(clonedParameters);

        base.SetupMachine();
    }

    /// <summary>
    /// Инициализация начального состояния
    /// </summary>
    public override void SetupDefaultState() {
        var stateUid = Storage.GetString(InstanceUID + ".state", string.Empty);

        var done = false;

        // A saved "door.done" gives done = true and the id "door".
        if (stateUid.EndsWith(".done")) {
            done = true;
            stateUid = stateUid.Replace(".done", string.Empty);
        }
        if (stateUid != string.Empty) {
            currentState = executingStateMachine.states.Find((state) => state.id == stateUid);
        }
        // Used when nothing was saved or when the saved id matches no state.
        if (currentState == null) {
            currentState = executingStateMachine.states.Find((state) => { return state.isDefaultState == true; });
        }
        if (done) {
            // A state saved as done already ran its entry actions, so they are not repeated.
            currentState.executeActionsOnEnter = false;
        }
    }

    /// <summary>
    /// Вызывается перед включением состояния
    /// </summary>
    public override void BeforeEnter() {
        // If the game stops before AfterEnter, the stored id lacks ".done" and the entry actions
        // run again on restore.
        if(currentState.executeActionsOnEnter) {
            Storage.SetString(InstanceUID + ".state", currentState.id);
        }
    }

    /// <summary>
    /// Вызывается после включения состояния
    /// </summary>
    public override void AfterEnter() {
        Storage.SetString(InstanceUID + ".state", currentState.id + ".done");
    }
}
