using UnityEngine;

public class StepAudioPlayer : MonoBehaviour {
    public AudioClip stepClip;
    NavMeshAgent agent;
    AudioSource source;
	public float volume = 1;

    void Start() {
        
        agent = GetComponentInParent<NavMeshAgent>();

        source = gameObject.AddComponent<AudioSource>();
        source.volume = this.volume;
        source.playOnAwake = false;
        source.rolloffMode = AudioRolloffMode.Linear;
    }
    
    void FeetDown()
    {
        // At full agent speed mult is 0.85 to 1.15. Standing still it is 0.15 to 0.45. A zero
        // agent speed divides by zero.
        float mult = 0.3f - Random.Range(-0.15f, 0.15f) + 0.7f * (agent.velocity.magnitude / agent.speed);
        // The source already plays at volume, so the shot is scaled by mult alone.
        source.PlayOneShot(stepClip, mult);
    }
    
}
