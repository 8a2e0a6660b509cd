/*
 * Adds nothing to EActorStatus; its whole content is inherited.
 */
using UnityEngine;

public class EActorBase : EActorStatus {
	
}
