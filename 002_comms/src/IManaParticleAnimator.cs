/*
 * Contract for an animator that takes a ManaElement back through ReleaseManaElement.
 */
using UnityEngine;

public interface IManaParticleAnimator
{
    void ReleaseManaElement( ManaElement element );
}
