/*
 * Root of all abilities. It holds a display description and a localization key used as the name,
 * plus an Init and two unit-update hooks that do nothing until a subclass overrides them.
 */
using UnityEngine;
using static RCLocalization;

public class BaseAbility {

    public string description;


	public BaseAbility() {
	}

    public RCLocalizationInput abilityName { get; set; }

	protected virtual void UpdateVariablesFromUnit(BaseUnit u) {
		// Do nothing, override
	}

    protected virtual void UpdateVariablesFromUnit(UnitInfo ui)
    {
        // Do nothing, override
    }

    virtual public void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null)
    {

    }
}
