/*
 * Holds a static registry of skills, each with a point cost, current points and a set of child
 * skill names. Every constructor call adds the skill to allUnlockableSkills under its name, links
 * it into each named parent's childSkills, then calls ConstructTree. ConstructTree builds the
 * fixed skill list once. Because TopMostMainSkill is created during static initialization, the
 * whole tree exists before any static field is read. Point changes go through CurrentPoints, which
 * fires the completion callbacks. IsComplete answers with a small tolerance or the global
 * everythinglearned override.
 */
using System.Collections.Generic;

public class UnlockableSkill
{
    /// <summary>
    /// When true, IsComplete reports every skill as complete regardless of points.
    /// </summary>
    public static bool everythinglearned;

    public delegate void GenericCallBack ();

    /// <summary>
    /// Declared before TopMostMainSkill so the dictionary exists when that skill's constructor adds
    /// itself; static initializers run in textual order.
    /// </summary>
    public static Dictionary<string, UnlockableSkill> allUnlockableSkills = new Dictionary<string, UnlockableSkill> ();

    /// <summary>
    /// Root of the tree. Every other shown skill names it as a parent, so it must be registered
    /// before ConstructTree adds any child.
    /// </summary>
    public static UnlockableSkill TopMostMainSkill = new UnlockableSkill ("TopMostMainSkill", 0);

    /// <summary>
    /// Both totals start at 9999; the property below stores any value without clamping.
    /// </summary>
    public static float totalAquiredPoints = 9999;
    private static float remainingAquiredPoints = 9999;

    public static float RemainingAquiredPoints {
        get {
            return remainingAquiredPoints;
        }
        set {
            remainingAquiredPoints = value;
        }
    }


    public float requiredPoints;
    public float currentPoints;


    /// <summary>
    /// Empty delegates let the setter invoke them without a null check, as long as nothing assigns
    /// null.
    /// </summary>
    public GenericCallBack onCompletion = delegate() {};
    public GenericCallBack onDecompletion = delegate() {};

    /// <summary>
    /// Names, not instances, of direct children; resolve them through allUnlockableSkills.
    /// </summary>
    public HashSet<string> childSkills = new HashSet<string> ();

    /// <summary>
    /// Has no initializer, so it is still false when TopMostMainSkill's constructor first calls
    /// ConstructTree.
    /// </summary>
    static bool treeIsConstructed;

    static void ConstructTree ()
    {
        if (treeIsConstructed == false) {
            // Set before any skill is created, because each nested constructor calls ConstructTree
            // again and must return at once instead of recursing.
            treeIsConstructed = true;


			// Zero-cost skills count as complete from the start, since IsComplete checks 0 >= 0 -
			// 0.25.
			UnlockableSkill dummy = 	new UnlockableSkill ("dummySkill", 0,
                "TopMostMainSkill");
			
            UnlockableSkill childComesHardEd = 	new UnlockableSkill ("", 0,
                "TopMostMainSkill");
			
            UnlockableSkill axeChop01 = 	new UnlockableSkill ("axeChop1", 100,
                "TopMostMainSkill");
            UnlockableSkill axeChop02 = 	new UnlockableSkill ("axeChop2", 200,
                "TopMostMainSkill");
            UnlockableSkill axePlusDuration = 	new UnlockableSkill ("axePlusDuration", 450,
                "TopMostMainSkill");
            UnlockableSkill axeMinusCoolDown = 	new UnlockableSkill ("axeMinusCoolDown", 220,
                "TopMostMainSkill");
            UnlockableSkill axePlusHealth01 = 	new UnlockableSkill ("axePlusHealth1", 220,
                "TopMostMainSkill");
            UnlockableSkill axePlusHealth02 = 	new UnlockableSkill ("axePlusHealth2", 120,
                "TopMostMainSkill");
            UnlockableSkill axePlusDamage =	new UnlockableSkill ("axePlusDamage", 370,
                "TopMostMainSkill");
            // The only skill with two parents. axePlusDamage is created just above it because a
            // parent missing from the dictionary makes the constructor throw KeyNotFoundException.
            UnlockableSkill axeShredder = 	new UnlockableSkill ("axeShredder", 450,
                "axePlusDamage", "TopMostMainSkill");
            UnlockableSkill axeGuilottineFinisher = 	new UnlockableSkill ("axeGuilottineFinisher", 650,
                "TopMostMainSkill");
            // Local variable names are discarded after construction, and lookups use the string
            // key, which can differ from the variable name, as here.
            UnlockableSkill pluggBirdShredderRange = 	new UnlockableSkill ("axeShredderPlusForwardMomentum", 220,
                "TopMostMainSkill");
            UnlockableSkill birdPlusShredderDamageOvertime =	new UnlockableSkill ("axePlusShredderDamageOvertime", 420,
                "TopMostMainSkill");
            UnlockableSkill aerialMeleePod =	new UnlockableSkill ("axeAerialMeleePod", 370,
                "TopMostMainSkill");
            UnlockableSkill plugbirdHealthRegen =	new UnlockableSkill ("axeHealthRegen", 250,
                "TopMostMainSkill");

            //hammer
            UnlockableSkill hammerPound01 = 	new UnlockableSkill ("hammerPound1", 100,
                "TopMostMainSkill");
            UnlockableSkill hammerPound02 = 	new UnlockableSkill ("hammerPound2", 200,
                "TopMostMainSkill");
            UnlockableSkill hammerPound03 =	new UnlockableSkill ("hammerPound3", 450,
                "TopMostMainSkill");
            UnlockableSkill hammerPound04 =	new UnlockableSkill ("hammerPound4", 650,
                "TopMostMainSkill");
            UnlockableSkill hammerPlusHealth01 = 	new UnlockableSkill ("hammerPlusHealth01", 220,
                "TopMostMainSkill");
            UnlockableSkill hammerPlusHealth02 = 	new UnlockableSkill ("hammerPlusHealth02", 120,
                "TopMostMainSkill");
            UnlockableSkill hammerPlusDuration =	new UnlockableSkill ("hammerPlusDuration", 420,
                "TopMostMainSkill");
            UnlockableSkill hammerMinusCoolDown =	new UnlockableSkill ("hammerMinusCoolDown", 220,
                "TopMostMainSkill");
            UnlockableSkill hammerPlusDamage =	new UnlockableSkill ("hammerPlusDamage", 370,
                "TopMostMainSkill");
            UnlockableSkill hammerKOChance =	new UnlockableSkill ("hammerKOChance", 370,
                "TopMostMainSkill");
            // Registered as hammerPlusStun; look it up by that key, not by the variable name.
            UnlockableSkill hammerKnockBackDistance =	new UnlockableSkill ("hammerPlusStun", 220,
                "TopMostMainSkill");
            UnlockableSkill platypusHealthRegen =	new UnlockableSkill ("hammerHealthRegen", 250,
                "TopMostMainSkill");

            // slimebeam
            UnlockableSkill beam01 = 	new UnlockableSkill ("slimeBeam", 100,
                "TopMostMainSkill");
            UnlockableSkill beamPlusEnergy01 = 	new UnlockableSkill ("slimeBeamPlusEnergy01", 370,
                "TopMostMainSkill");
            UnlockableSkill beamPlusEnergy02 = 	new UnlockableSkill ("slimeBeamPlusEnergy02", 120,
                "TopMostMainSkill");
            UnlockableSkill beamBoost =		new UnlockableSkill ("slimeBeamBoost", 620,
                "TopMostMainSkill");
            UnlockableSkill beamMinusEnergyCost =	new UnlockableSkill ("slimeBeamMinusEnergyCost", 420,
                "TopMostMainSkill");
            UnlockableSkill grounderBeamCharge =	new UnlockableSkill ("slimeBeamCharge", 320,
                "TopMostMainSkill");
            UnlockableSkill aerialLaser =	new UnlockableSkill ("slimeBeamAerialLaser", 420,
                "TopMostMainSkill");
            UnlockableSkill grounderBeamPlusDamage =	new UnlockableSkill ("slimeBeamPlusDamage", 320,
                "TopMostMainSkill");
            UnlockableSkill rapidFire =	new UnlockableSkill ("slimeBeamRapidFire", 220,
                "TopMostMainSkill");
            UnlockableSkill grounderBeamEnergyRegen =	new UnlockableSkill ("slimeBeamEnergyRegen", 250,
                "TopMostMainSkill");

            // slimewave
            UnlockableSkill slime01 = 	new UnlockableSkill ("slimeWave", 100,
                "TopMostMainSkill");
            UnlockableSkill slimePlusEnergy01 = 	new UnlockableSkill ("slimeWavePlusEnergy01", 220,
                "TopMostMainSkill");
            UnlockableSkill slimePlusDamage =	new UnlockableSkill ("slimeWavePlusDamage", 370,
                "TopMostMainSkill");
            UnlockableSkill slimeMinusEnergyCost =	new UnlockableSkill ("slimeWaveMinusEnergyCost", 420,
                "TopMostMainSkill");
            UnlockableSkill prudeBeamSecondWave =	new UnlockableSkill ("slimeWaveSecondWave", 370,
                "TopMostMainSkill");
            UnlockableSkill prudeBeamThirdWave =	new UnlockableSkill ("slimeWaveThirdWave", 320,
                "TopMostMainSkill");
            UnlockableSkill prudeBeamFourthWave =	new UnlockableSkill ("slimeWaveFourthWave", 420,
                "TopMostMainSkill");
            UnlockableSkill slimePlusWaveDistance =	new UnlockableSkill ("slimeWavePlusDistance", 420,
                "TopMostMainSkill");
            UnlockableSkill slimePlusWaveHeight =	new UnlockableSkill ("slimeWavePlusHeight", 220,
                "TopMostMainSkill");
            UnlockableSkill prudeBeamEnergyRegen =	new UnlockableSkill ("slimeWaveEnergyRegen", 250,
                "TopMostMainSkill");

            //slimebullets
            UnlockableSkill slimeBulletPlusDamage =	new UnlockableSkill ("slimeBulletPlusDamage", 200,
                "TopMostMainSkill");

            // scatter
            UnlockableSkill scatterBomb =	new UnlockableSkill ("scatterBomb", 350,
                "TopMostMainSkill");
            // Every key in this list must be unique, because Dictionary.Add throws
            // ArgumentException on a duplicate name.
            UnlockableSkill scatterBombPlusExplosion =	new UnlockableSkill ("scatterBombPlusEnergy01", 200,
                "TopMostMainSkill");
            UnlockableSkill scatterBombPlusRange =	new UnlockableSkill ("scatterBombPlusEnergy02", 200,
                "TopMostMainSkill");
            UnlockableSkill scatterBombPlusRebound =	new UnlockableSkill ("scatterBombEnergyRegen", 250,
                "TopMostMainSkill");

            // spike
            UnlockableSkill spikeAttackPlusDamage =	new UnlockableSkill ("spikeAttackPlusDamage", 150,
                "TopMostMainSkill");
            UnlockableSkill spikeDefense =	new UnlockableSkill ("porcuspikeDefense", 350,
                "TopMostMainSkill");
            UnlockableSkill hedgieHealth01 =	new UnlockableSkill ("porcuspikePlusHealth01", 100,
                "TopMostMainSkill");
            UnlockableSkill hedgieHealth02 =	new UnlockableSkill ("porcuspikePlusHealth02", 200,
                "TopMostMainSkill");
            UnlockableSkill hedgieHealthRegen =	new UnlockableSkill ("porcuspikeHealthRegen", 250,
                "TopMostMainSkill");
            // A new skill needs one more line here, with a unique name and parents that were
            // registered earlier.
            UnlockableSkill hedgieMinusCoolDown =	new UnlockableSkill ("porcuspikeMinusCooldown", 350,
                "TopMostMainSkill");
        }
    }


    public float CurrentPoints {
        get {
            return currentPoints;

        }
        set {
            currentPoints = value;
            // Callbacks fire on every assignment, not only when the threshold is crossed. Setting
            // 150 and then 160 against a cost of 100 calls onCompletion twice.
            if (currentPoints >= requiredPoints) {
                onCompletion ();
            } else {
                onDecompletion ();
            }
        }

    }

    public float NeededPoints {
        get {
            // Goes negative once the skill is over its cost: 250 points against 200 gives -50.
            return requiredPoints - CurrentPoints;
        }
    }

    public bool IsComplete {
        get {
            // Allows a 0.25 shortfall. 99.8 against 100 passes because 99.8 >= 99.75, although the
            // setter's exact check calls onDecompletion for that value.
            return CurrentPoints >= requiredPoints - 0.25 || everythinglearned;
        }
    }

    /// <summary>
    /// Creates an instance that is not registered in the dictionary; only code inside the class can
    /// call it.
    /// </summary>
    private UnlockableSkill ()
    {

    }

    public UnlockableSkill (string name, int requiredPoints, params string[] parents)
    {
        this.requiredPoints = requiredPoints;
        // The skill is added to the dictionary before ConstructTree runs, so the root is already
        // registered when its children look it up.
        allUnlockableSkills.Add (name, this);

        foreach (string parent in parents) {
            allUnlockableSkills [parent].childSkills.Add (name);
        }

        // Only the first call builds the tree; later constructions return from ConstructTree
        // immediately.
        ConstructTree ();
    }
}
