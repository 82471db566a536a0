/*
 * Runs AI turns through a lazily created singleton that holds the current team, that team's units
 * and the active strategy, which defaults to the aggressive one. EvalulateAI is meant to be called
 * repeatedly. It returns false while an action is playing. Otherwise it refreshes the team and
 * unit list and evaluates each AI-controlled unit that has not ended its turn. It stops with true
 * as soon as one unit starts an action. Once every unit has been passed over,
 * OnAIEvaluationComplete advances the turn, but only for the Enemy team.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyController {

    static EnemyController instance = null;

    /// <summary>
    /// This is refreshed from the battlefield on every EvalulateAI call before the unit list is
    /// rebuilt.
    /// </summary>
    UnitInfo.Teams CurrentTeam;
    List<BaseUnit> myUnits = new List<BaseUnit>();

    AIStrategy MyStrategy = null;

    public EnemyController()
    {

    }

    public static EnemyController GetInstance()
    {
        if (instance == null)
            instance = new EnemyController();
        return instance;
    }

    public static void SetStrategy(AIStrategy ai)
    {
        GetInstance().MyStrategy = ai;
    }

    public static AIStrategy GetStrategy()
    {
        EnemyController ec = EnemyController.GetInstance();
        // Falls back to the aggressive strategy the first time no strategy has been set.
        if (ec.MyStrategy == null)
            ec.MyStrategy = new AIStrategy_Aggressive();
        return ec.MyStrategy;
    }

    static void UpdateUnitLists()
    {
        EnemyController ec = GetInstance();
        ec.myUnits = BattlefieldInteractions.GetBattlefieldInteractions().GetUnitsByTeam(ec.CurrentTeam);
    }

    public static void EvalulateAI(BaseUnit u)
    {
        GetStrategy().Evalulate(u, BattlefieldInteractions.GetBattlefieldInteractions());
    }

    public static bool EvalulateAI()
    {
        EnemyController ec = EnemyController.GetInstance();
        BattlefieldInteractions bfi = BattlefieldInteractions.GetBattlefieldInteractions();

        if (bfi.IsPerformingAction())
            return false;

        ec.CurrentTeam = bfi.GetCurrentTeam();
        UpdateUnitLists();

        for (int i = 0; i < ec.myUnits.Count; i++)
        {
            BaseUnit u = ec.myUnits[i];
            // Units that are not AI-controlled or have already ended their turn are skipped. This
            // is what lets a later call carry on past units that have already acted.
            if (!u.IsAIControlled() || u.HasEndedTurn())	//ignore units that will be controlled by the player
                continue;

            EvalulateAI(u);

            // If the evaluated unit started an action, later units wait for a later call after the
            // action finishes.
            if(bfi.IsPerformingAction())	//delay further execution if current unit executes something
                return true;
        }
        return OnAIEvaluationComplete();
    }

    public static bool OnAIEvaluationComplete()
    {
        var bfi = BattlefieldInstance.GetBattlefieldInstance() as BattlefieldInteractions;
        // Returns false without advancing the turn if the battlefield instance is missing or is
        // not a BattlefieldInteractions.
        if (!bfi) return false;

        EnemyController ec = EnemyController.GetInstance();
        // Only an Enemy-team pass ends the turn through NextTurn(false); for any other team this
        // returns false.
        if (ec.CurrentTeam == UnitInfo.Teams.Enemy)
        { 
            bfi.NextTurn(false);
            return true;
        }
        return false;
    }
}
