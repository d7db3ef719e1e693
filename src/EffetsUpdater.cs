/*
 * MonoBehaviour that empties the effect and skill managers once when it starts, then advances both
 * every frame, skipping either one that GameManager gave back as null.
 */
using UnityEngine;
using model;
using efx;
using model.skill;

internal class EffetsUpdater : MonoBehaviour
{
    private EfxManager efxManager;
	private SkillManager skillManager;
    public EffetsUpdater()
        : base()
    { }

    void Start()
    {
        efxManager = GameManager.getInstance().getEfxManager();
		skillManager = GameManager.getInstance ().getSkillManager ();
		if (efxManager != null)
		{
			efxManager.clear();
		}
		if (skillManager != null) {
			skillManager.clear (true);
		}
    }

    void Update()
    {
        if (efxManager != null)
        {
            efxManager.update();
        }
		if (skillManager != null) {
			skillManager.update ();
		}
    }
}
