/*
 * Base for actions whose effect on a target object is saved in Storage so it can be rebuilt later.
 * StateArgumentsAttribute names an action key plus the fields that form the storage key
 * (Arguments) and the fields whose values are stored (Values); PropertyKey and PropertyValue mark
 * those fields when only the key is given. OnEnter runs Execute, then Save writes the values under
 * target, key and arguments and adds that signature to the target's STATES list. GetMeta, Load and
 * LoadAll go the other way, finding the class by key and rebuilding fields from strings.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using StateMachine.Action;

namespace StateMachine.Stateful.Action
{
    /// <summary>
    /// Marks a field whose serialized value becomes part of the storage key; collected by
    /// StateArgumentsAttribute.Init.
    /// </summary>
    public class PropertyKey : Attribute
    {
        public PropertyKey()
        {
        }
    }

    /// <summary>
    /// Marks a field whose serialized value is stored as state; collected by
    /// StateArgumentsAttribute.Init.
    /// </summary>
    public class PropertyValue : Attribute
    {
        public PropertyValue()
        {
        }
    }

    /// <summary>
    /// Describes how an action type is saved: Key names the action, Arguments and Values list field
    /// names matched by position, and Type is filled in by GetMeta.
    /// </summary>
    public class StateArgumentsAttribute : Attribute
    {
        private bool init = false;
        public string Key;
        public string[] Values;
        public string[] Arguments;
        public Type Type;

        /// <summary>
        /// Full form: one value field plus any argument fields given inline, so Init has nothing
        /// left to collect.
        /// </summary>
        public StateArgumentsAttribute( string Key, string Value, params string[] Arguments )
        {
            this.init = true;
            this.Key = Key;
            this.Values = new string[] { Value };
            this.Arguments = Arguments;
        }

        /// <summary>
        /// Key-only form: Values and Arguments stay null until Init reads them from the marked
        /// fields.
        /// </summary>
        public StateArgumentsAttribute( string Key )
        {
            this.init = false;
            this.Key = Key;
        }

        public bool initialized
        {
            get { return this.init; }
        }

        /// <summary>
        /// Runs once per attribute; gathers public fields marked PropertyKey into Arguments and
        /// PropertyValue into Values, in the order GetFields returns them.
        /// </summary>
        public void Init( Type type )
        {
            if( this.init )
            {
                return;
            }
            this.init = true;
            List<string> args = new List<string>();
            List<string> props = new List<string>();
            foreach( var m in type.GetFields() )
            {
                if( m.GetCustomAttributes( typeof( PropertyKey ), true ).Length > 0 )
                {
                    args.Add( m.Name );
                }
                if( m.GetCustomAttributes( typeof( PropertyValue ), true ).Length > 0 )
                {
                    props.Add( m.Name );
                }
            }
            this.Values = props.ToArray();
            this.Arguments = args.ToArray();
        }
    }

    [Info( category = "" )]
    public abstract class StatefulAction : StateAction, IGameObjectFilterConfigurator
    {
        [RequiredField( DefaultReference.Owner )]
        [GameObjectFilter]
        public ReferenceParameter target;

        /// <summary>
        /// True after Save or when built by Load; SetDestination uses it to replay stored data
        /// rather than act live.
        /// </summary>
        protected bool persistent = false;

        public virtual void ConfigureReferenceFilter( GameObjectFilter filter )
        {
            if( filter.configured )
                return;
            filter.SetupSearchPattern( ReferenceFilterScope.CurrentLocation, ReferenceLabel.Stateful );
        }

        public GameObject gameObject
        {
            // Resolves the target reference to a live object; it may be null when the object is
            // not present, and OnEnter then skips Execute but still saves.
            get { return Reference.GetObject( this.target.Value ); }
        }

        public ReferenceInfo info
        {
            get { return Reference.GetAsset( this.target.Value ); }
        }

        public override void OnEnter()
        {
            // Cleared so Execute acts on live data; Save sets it back to true.
            persistent = false;
            var go = this.gameObject;
            if( go != null )
            {
                this.Execute( this.gameObject );
            }
            // Saving runs even when no object was found, so the state still exists for when the
            // target is loaded later.
            Save();
            Finish();
        }

        public abstract void Execute( GameObject go );

        public void Save()
        {
            // Requires a StateArguments attribute on the concrete type, since GetMeta returns null
            // without one.
            var attr = GetMeta( this.GetType() );
            var args = new List<string>();
            args.Add( attr.Key );
            // Each argument field's text is appended after the key; a null field is skipped with a
            // warning, which shortens the signature.
            foreach( string key in attr.Arguments )
            {
                var param = this.GetType().GetField( key ).GetValue( this );
                if( param == null )
                {
                    Debug.LogWarning( "Unable to find param " + key + " on " + this.GetType() );
                    continue;
                }
                args.Add( SerializeParameter( param ) );
            }
            var values = new List<string>();
            foreach( string key in attr.Values )
            {
                var param = this.GetType().GetField( key ).GetValue( this );
                if( param == null )
                {
                    Debug.LogWarning( "Unable to find param " + attr.Key + " on " + this.GetType() );
                    continue;
                }
                values.Add( SerializeParameter( param ) );
            }

            // For SetActive on target "abc" there are no arguments, so the signature is "active"
            // and "true" or "false" is stored under "abc.active", or "sys.abc.active" when no
            // scene asset is found.
            string signature = string.Join( ".", args.ToArray() );
            string storage_key = this.target.Value + "." + signature;
            var asset = Reference.GetAsset<SceneObject>( this.target.Value );
            // Targets without a scene asset get the "sys." prefix; Load and LoadAll apply the same
            // rule so keys match.
            if( asset == null || asset.Scene == null )
            {
                storage_key = "sys." + storage_key;
            }
            Storage.SetString( storage_key, string.Join( "|", values.ToArray() ) );

            SaveStates( signature );
            persistent = true;
        }

        /// <summary>
        /// Keeps a comma-separated set of signatures per target under its STATES key; the HashSet
        /// drops duplicates, so saving one signature twice lists it once.
        /// </summary>
        public void SaveStates( string key )
        {
            string key_states = this.target.Value + ".STATES";
            var asset = Reference.GetAsset<SceneObject>( this.target.Value );
            if( asset == null || asset.Scene == null )
            {
                key_states = "sys." + key_states;
            }
            HashSet<string> states = !Storage.HasKey( key_states ) ?
                new HashSet<string>() :
                new HashSet<string>( Storage.GetString( key_states, string.Empty ).Split( ",".ToCharArray() ) );
            states.Add( key );
            Storage.SetString( key_states, string.Join( ",", states.ToArray() ) );
        }

        /// <summary>
        /// Caches the attribute per class so Init's reflection runs once per type.
        /// </summary>
        private static Dictionary<Type, StateArgumentsAttribute> typeMeta = new Dictionary<Type, StateArgumentsAttribute>();
        /// <summary>
        /// Built lazily on the first lookup by key.
        /// </summary>
        private static Dictionary<string, StateArgumentsAttribute> keyMeta = null;
        /// <summary>
        /// Takes the first StateArguments attribute on the type, caches it, records the type and
        /// runs Init; a type without one returns null uncached, so it warns again on each call.
        /// </summary>
        public static StateArgumentsAttribute GetMeta( Type type )
        {
            if( typeMeta.ContainsKey( type ) )
            {
                return typeMeta[type];
            }
            StateArgumentsAttribute attr = null;
            foreach( Attribute a in CustomAttributeUtility.GetCustomAttributes( type ) )
            {
                attr = a as StateArgumentsAttribute;
                if( attr != null )
                {
                    break;
                }
            }
            if( attr == null )
            {
                Debug.LogWarning( "" + type + " has no StateArguments attribute" );
                return null;
            }
            typeMeta[type] = attr;
            attr.Type = type;
            attr.Init( type );
            return attr;
        }

        /// <summary>
        /// Maps a saved action key back to its attribute. The first call scans every loaded
        /// assembly for concrete StatefulAction subclasses; if two classes share a Key, the last
        /// one seen wins.
        /// </summary>
        public static StateArgumentsAttribute GetMeta( string key )
        {
            if( keyMeta == null )
            {
                keyMeta = new Dictionary<string, StateArgumentsAttribute>();
                IEnumerable<Type> classes = AppDomain.CurrentDomain.GetAssemblies().SelectMany( assembly => assembly.GetTypes() )
                        .Where( t => t.IsSubclassOf( typeof( StatefulAction ) ) );
                foreach( var c in classes )
                {
                    if( c.IsAbstract )
                    {
                        continue;
                    }
                    StateArgumentsAttribute attr = null;
                    foreach( Attribute a in CustomAttributeUtility.GetCustomAttributes( c ) )
                    {
                        attr = a as StateArgumentsAttribute;
                        if( attr != null )
                        {
                            break;
                        }
                    }
                    if( attr == null )
                    {
                        Debug.LogWarning( "No StateArguments attribute provided for class " + c );
                        continue;
                    }
                    keyMeta[attr.Key] = GetMeta( c );
                }
            }
            if( keyMeta.ContainsKey( key ) )
            {
                return keyMeta[key];
            }
            else
            {
                Debug.LogWarning( "Unable to find StateArguments for key " + key );
                return null;
            }
        }

        /// <summary>
        /// Takes one signature from a STATES list, such as "key.arg1.arg2": the first dot-separated
        /// part picks the class and the rest are argument texts.
        /// </summary>
        public static StatefulAction Load( string uid, string key )
        {
            var parts = key.Split( ".".ToCharArray() );
            string action_key = string.Empty;
            var list = new List<string>();
            for( var i = 0; i < parts.Length; i++ )
            {
                if( i == 0 )
                {
                    action_key = parts[i];
                    continue;
                }
                list.Add( parts[i] );
            }
            // An empty first part gives no class to look up.
            if( action_key == string.Empty )
            {
                Debug.LogWarning( "No StatefulAction type key provided" );
                return null;
            }
            var meta = GetMeta( action_key );
            // An action key that no class declares, such as a removed action's, yields null.
            if( meta == null )
            {
                return null;
            }
            return Load( uid, meta, list.ToArray() );
        }

        public static StatefulAction Load( string uid, Type type, params string[] arguments )
        {
            return Load( uid, GetMeta( type ), arguments );
        }

        public static TAction Load<TAction>( string uid, params string[] arguments ) where TAction : StatefulAction
        {
            return Load( uid, typeof( TAction ), arguments ) as TAction;
        }

        /// <summary>
        /// Creates a new instance of meta.Type, sets argument fields by position, rebuilds the key
        /// Save wrote and fills value fields from the stored text split on '|'. Fewer arguments
        /// than declared are accepted; more return null.
        /// </summary>
        public static StatefulAction Load( string uid, StateArgumentsAttribute meta, params string[] arguments )
        {
            if( meta.Arguments.Length < arguments.Length )
            {
                Debug.LogWarning( "MeteArguments: " + string.Join( ", ", meta.Arguments.Select( m => m.ToString() ).ToArray() ) );
                Debug.LogWarning( "Arguments: " + string.Join( ":::", arguments ) );
                Debug.LogWarning( "Different number of arguments provided for " + meta.Key + ":" + string.Join( ",", meta.Arguments ) + " (" + string.Join( ".", arguments ) + ")" );
                return null;
            }
            var instance = ScriptableObject.CreateInstance( meta.Type ) as StatefulAction;
            for( int i = 0; i < arguments.Length; i++ )
            {
                string key = meta.Arguments[i];
                var field = instance.GetType().GetField( key );
                object param = instance.DeserializeParameter( field.FieldType, arguments[i] );
                field.SetValue( instance, param );
            }

            // Must match Save: uid, key, then each argument, with the same "sys." rule. Uid "abc",
            // key "active" and no arguments give "abc.active".
            string key_signature = uid + "." + meta.Key;
            var asset = Reference.GetAsset<SceneObject>( uid );
            if( asset == null || asset.Scene == null )
            {
                key_signature = "sys." + key_signature;
            }

            foreach( string arg in arguments )
            {
                key_signature += "." + arg;
            }
            // A state never saved yields null.
            if( !Storage.HasKey( key_signature ) )
            {
                return null;
            }
            string[] values = Storage.GetString( key_signature, string.Empty ).Split( "|".ToCharArray() );
            // An extra value is only logged; the loop below leaves it out.
            if( meta.Values.Length < values.Length )
            {
                Debug.LogError( "To many arguments for state value" );
            }
            // Values map to meta.Values by position; parts past the declared fields are left out.
            for( int i = 0; i < values.Length && i < meta.Values.Length; i++ )
            {
                var field = instance.GetType().GetField( meta.Values[i] );
                var obj = instance.DeserializeParameter( field.FieldType, values[i] );
                field.SetValue( instance, obj );
            }
            // Marks the instance as restored so Execute replays stored data.
            instance.persistent = true;
            return instance;
        }

        /// <summary>
        /// Loads one action per signature listed under the uid's STATES key; a signature that fails
        /// to load becomes a null entry in the list.
        /// </summary>
        public static List<StatefulAction> LoadAll( string uid )
        {
            string values_key = uid + ".STATES";
            var asset = Reference.GetAsset<SceneObject>( uid );
            if( asset == null || asset.Scene == null )
            {
                values_key = "sys." + values_key;
            }
            string[] src = !Storage.HasKey( values_key ) ? new string[] { } : Storage.GetString( values_key, string.Empty ).Split( ",".ToCharArray() );

            return src.Select( key => Load( uid, key ) ).ToList();
        }

        /// <summary>
        /// Reverses SerializeParameter: enums are parsed and strings returned as is, while the
        /// listed parameter types come back as new ScriptableObject instances; a bool reads true
        /// only from the exact text "true". Other types return null with a warning.
        /// </summary>
        public virtual object DeserializeParameter( Type type, string val )
        {
            if( type.IsEnum )
            {
                return Enum.Parse( type, val );
            }
            if( type == typeof( string ) )
            {
                return val;
            }
            var param = ScriptableObject.CreateInstance( type ) as NamedParameter;
            if( param == null )
            {
                Debug.LogWarning( "Unable to deserialize " + type );
                return null;
            }
            if( param is StringParameter )
            {
                ( param as StringParameter ).Value = val;
            }
            else if( param is ReferenceParameter )
            {
                ( param as ReferenceParameter ).Value = val;
            }
            else if( param is IntParameter )
            {
                ( param as IntParameter ).Value = Convert.ToInt32( val );
            }
            else if( param is FloatParameter )
            {
                ( param as FloatParameter ).Value = Convert.ToSingle( val );
            }
            else if( param is ColorParameter )
            {
                var arr = val.Split( ".".ToCharArray() );
                ( param as ColorParameter ).Value = new Color( Convert.ToSingle( arr[0] ) / 256f, Convert.ToSingle( arr[1] ) / 256f, Convert.ToSingle( arr[2] ) / 256f, Convert.ToSingle( arr[3] ) / 256f );
            }
            else if( param is Vector3Parameter )
            {
                // Vector3 text is "x:y:z", as SerializeParameter writes it.
                var arr = val.Split( ":".ToCharArray() );
                ( param as Vector3Parameter ).Value = new Vector3( Convert.ToSingle( arr[0] ), Convert.ToSingle( arr[1] ), Convert.ToSingle( arr[2] ) );
            }
            else if( param is BoolParameter )
            {
                ( param as BoolParameter ).Value = val == "true";
            }
            else
            {
                Debug.LogWarning( "Don't know how to deserialyze " + type + " parameter " );
                return null;
            }
            return param;
        }

        /// <summary>
        /// Turns a field value into the text Save stores; types not listed give an empty string.
        /// </summary>
        public virtual string SerializeParameter( object param )
        {
            if( param is System.Enum )
            {
                return param.ToString();
            }
            else if( param is string )
            {
                return param as string;
            }
            else if( param is StringParameter )
            {
                return ( param as StringParameter ).Value;
            }
            else if( param is ReferenceParameter )
            {
                return ( param as ReferenceParameter ).Value;
            }
            else if( param is IntParameter )
            {
                return ( param as IntParameter ).Value.ToString();
            }
            else if( param is FloatParameter )
            {
                return ( param as FloatParameter ).Value.ToString();
            }
            else if( param is ColorParameter )
            {
                Color a = ( param as ColorParameter ).Value;
                // Each channel is scaled by 256 and truncated, so 1.0 gives 256 and 0.5 gives 128,
                // matching the division in DeserializeParameter.
                return ( ( int ) ( a.r * 256f ) ).ToString() + "." + ( ( int ) ( a.g * 256f ) ).ToString() + "." + ( ( int ) ( a.b * 256f ) ).ToString() + "." + ( ( int ) ( a.a * 256f ) ).ToString();
            }
            else if( param is Vector3Parameter )
            {
                Vector3 a = ( param as Vector3Parameter ).Value;
                return a.x + ":" + a.y + ":" + a.z;
            }
            else if( param is BoolParameter )
            {
                // Writes "true" or "false", the exact texts DeserializeParameter compares against.
                return ( param as BoolParameter ).Value ? "true" : "false";
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
