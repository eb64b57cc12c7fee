/*
 * Spawns two networked physics dice when the server starts, throws them from beside the current
 * turn player's piece toward the board centre, and reads the total once both dice stop. A roll
 * request passes the turn check in Roll, goes to the server through RollServer, and runs
 * RollDiceEnumerator. That coroutine sets _waitingForDiceFinish and _lastRollTime, which Update
 * polls on the server until UpdateRoll publishes the sum in _currentRoll and moves the player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using FishNet;
using FishNet.Connection;
using FishNet.Managing.Scened;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = System.Random;

public class DiceSide : MonoBehaviour
{
    /// <summary>
    /// Parse throws if the face object's name is not a number, so every face object must be named
    /// after the value it reports.
    /// </summary>
    public int GetSide()
    {
        return short.Parse(gameObject.name);
    }
}

public class DiceManager : NetworkBehaviour
{
    /// <summary>
    /// Server-written roll total, synchronised to clients.
    /// </summary>
    public readonly SyncVar<int> _currentRoll = new SyncVar<int>();
    [SerializeField] GameObject diceTemplate;
    /// <summary>
    /// Set in Awake, so if several managers exist, the static Roll goes to the last one awoken.
    /// </summary>
    static DiceManager instance;
    GameManager gameManager;
    
    [HideInInspector] public GameObject dice1;
    [HideInInspector] public GameObject dice2;
    
    [HideInInspector] public Rigidbody dice1rb;
    [HideInInspector] public Rigidbody dice2rb;
    
    [ServerRpc(RequireOwnership=false)]
    void RollServer(float forceMultiplier)
    {
        StartCoroutine(RollDiceEnumerator(forceMultiplier));
    }

    float _lastRollTime;
    bool _waitingForDiceFinish = false;
    
    private void Awake()
    {
        instance = this;
        // Requires the manager to be a child of the GameManager object.
        gameManager = transform.parent.GetComponent<GameManager>();
    }

    void Update()
    {
        if (!IsServerInitialized) { return; }
        
        // The 0.6 second delay lets the dice start moving, since a die still at rest before the
        // forces act would end the wait at once.
        if (_waitingForDiceFinish && Time.time >= _lastRollTime + 0.6F)
        {
            UpdateRoll();
        }
    }

    public override void OnStartServer()
    {
        base.OnStartServer();
        InitializeBothDice();
    }

    void InitializeBothDice()
    {
        Vector3 spawnPosition = new Vector3(0, 2, 0);
        
        dice1 = CreateDice(spawnPosition);
        // The second die sits 2 units further along both x and z, so the two dice do not overlap.
        dice2 = CreateDice(spawnPosition + new Vector3(2, 0, 2));

        dice1rb = dice1.GetComponent<Rigidbody>();
        dice2rb = dice2.GetComponent<Rigidbody>();
    }

    GameObject CreateDice(Vector3 spawnOffset)
    {
        GameObject dice = Instantiate(diceTemplate);
        dice.transform.position = gameManager.boardPlane.transform.position + spawnOffset;

        InstanceFinder.ServerManager.Spawn(dice);

        return dice;
    }

    public static void Roll(Player plr, float forceMultiplier)
    {
        // Only the player whose id matches the synced turn value may roll; anyone else is logged
        // and ignored.
        if (plr._serverId != instance.gameManager._currentPlayerTurn.Value)
        {
            Debug.Log("Attempted to roll with the wrong player.");
            return;
        }

        instance.RollServer(forceMultiplier);
    }
    
    IEnumerator RollDiceEnumerator(float forceMultiplier)
    {
        Player ccp = gameManager.GetCurrentTurnPlayer();
        
        // Unit vector from the board centre out toward the player's piece. Both dice are placed 5
        // and 3 units back from the piece toward the centre, and 3 units above it.
        Vector3 awayFromPlayer = (ccp.piece.transform.position - gameManager.boardPlane.transform.position).normalized;
        Vector3 diceSpawnBase1 = ccp.piece.transform.position - (awayFromPlayer * 5);
        Vector3 diceSpawnBase2 = diceSpawnBase1 + (awayFromPlayer * 2);
        
        float pieceOffsetY = ccp.piece.transform.position.y + 3;
        diceSpawnBase1.y = pieceOffsetY;
        diceSpawnBase2.y = pieceOffsetY;

        dice1.transform.position = diceSpawnBase1;
        dice2.transform.position = diceSpawnBase2;
        
        // One random torque is shared by both dice.
        Vector3 diceRotationalForce = new Vector3(
            GameMath.RandomAbsRange(1, 45),
            GameMath.RandomAbsRange(1, 45),
            GameMath.RandomAbsRange(1, 45));
        
        diceRotationalForce *= GameMath.Range(2, 4) * .1f;

        // The force points from the board centre to the die, scaled by distance. For example, a
        // die 4 units out with forceMultiplier 1 gets 4 × 1.5 × 100 = 600 along that axis after
        // negation, which throws it toward the centre.
        Vector3 dice1LinearForce = (dice1.transform.position - gameManager.boardPlane.transform.position) * (forceMultiplier * 1.5f);
        Vector3 dice2LinearForce = (dice2.transform.position - gameManager.boardPlane.transform.position) * (forceMultiplier * 1.5f);
        
        // Forces are applied a short moment after the teleport.
        yield return new WaitForSeconds(0.1F);
        
        dice1rb.AddTorque(diceRotationalForce);
        dice2rb.AddTorque(diceRotationalForce);
        
        dice1rb.AddForce(-dice1LinearForce * 100F);
        dice2rb.AddForce(-dice2LinearForce * 100F);

        _waitingForDiceFinish = true;
        _lastRollTime = Time.time;
    }

    int GetNumberFromDice(GameObject dice)
    {
        Vector3 rayStartingPosition = dice.transform.position + new Vector3(0, 5, 0);
        // Used as the ray direction, with the cast limited to 7 units, so it reaches 2 units below
        // the die's centre.
        Vector3 rayEndingPosition = new Vector3(0, -7, 0);

        if (Physics.Raycast(rayStartingPosition, rayEndingPosition, out RaycastHit hit, 7))
        {
            if (hit.collider.TryGetComponent(out DiceSide side))
            {
                return side.GetSide();
            }
            else {
                Debug.Log("Could not find dice side. Found: " + hit.collider.name);
                return GameMath.Range(1, 7);
            }
        }
        else {
            Debug.Log("Could not find dice side. Found nothing.");
            return GameMath.Range(1, 7);
        }   
    }

    public int GetNumberFromDiceSides()
    {
        int diceSide1 = GetNumberFromDice(dice1);
        int diceSide2 = GetNumberFromDice(dice2);
        return diceSide1 + diceSide2;
    }
    
    void UpdateRoll()
    {
        // Both dice must be exactly still; any remaining speed keeps the wait going to the next
        // frame.
        if (dice1rb.velocity.magnitude != 0) { return; }
        if (dice2rb.velocity.magnitude != 0) { return; }
        
        _waitingForDiceFinish = false;
        int roll = GetNumberFromDiceSides();
        _currentRoll.Value = roll;
        gameManager.MovePlayer(roll);
    }
}
