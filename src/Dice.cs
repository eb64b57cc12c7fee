/*
 * Physics die that a client launches above the board and then reads. Only the owning client keeps
 * the component enabled; Roll places the die and applies a randomized velocity change, and
 * GetTopSideNumber raycasts down onto a DiceSide collider to report the face, falling back to a
 * random value.
 */
using FishNet.Object;
using UnityEngine;

public class Dice : NetworkBehaviour
{
    Vector3 defaultRollOffset = new Vector3(0,10,0);
    float rollLinearForceFloat = 5;
    float defaultRayHeight = 3;

    Rigidbody rb;
    public override void OnStartClient()
    {
        base.OnStartClient();
        rb = GetComponent<Rigidbody>();
        // rb is fetched before the owner check, so it is set on every client.
        if (!base.IsOwner) { enabled = false; return; }
    }
    float RandomAbs(float num = 1)
    {
        // Integer Random.Range excludes the max, so this is 1 or 2 and the sign flips half the
        // time.
        if (Random.Range(1, 3) != 1)
        {
            return num * -1;
        }
        else
        {
            return num;
        }
    } 
    Vector3 V3RandomAbs(Vector3 v)
    {
        return new Vector3(RandomAbs(v.x), RandomAbs(v.y), RandomAbs(v.z));
    }

    public void Roll(Vector2 xzOffset, float force)
    {
        Vector3 offset = GameManager2.BoardPlane.transform.position + defaultRollOffset;
        offset.x += xzOffset.x; offset.z += xzOffset.y;
        transform.position = offset;
        
        Vector3 rollDirection = (transform.position - GameManager2.BoardPlane.transform.position).normalized;
        // Integer range gives 5 to 9, so the factor ends up 0.05 to 0.09.
        float randomFloat = Random.Range(5, 10);
        randomFloat *= 0.01f;
        Vector3 randomizedForce = rollDirection * rollLinearForceFloat * force * randomFloat;

        randomizedForce.x = RandomAbs(randomizedForce.x * (Random.Range(2, 4) * 0.1f));
        // Example: force 100, zero offset gives direction (0,1,0), y = 5*100*0.05 = 25, then
        // -25*0.8 = -20; the clamp keeps downward speed between 5 and 47, so y stays -20.
        randomizedForce.y = -randomizedForce.y * (Random.Range(8, 10) * 0.1f);
        randomizedForce.y = -Mathf.Clamp(-randomizedForce.y, 5, 47);
        randomizedForce.z = RandomAbs(randomizedForce.z * (Random.Range(2, 4) * 0.1f));


        Debug.Log(randomizedForce.y);

        // Applied 5 units above the centre so the die also spins.
        rb.AddForceAtPosition(randomizedForce, transform.position + new Vector3(0, 5, 0), ForceMode.VelocityChange);
    }
    public int GetTopSideNumber()
    {
        Vector3 rayhorizontal = new Vector3(0, defaultRayHeight, 0);
        // The ray starts 3 units above and reaches 5 units down, hitting only the dice layer.
        if (!Physics.Raycast(transform.position + rayhorizontal, -rayhorizontal, out RaycastHit hit, rayhorizontal.magnitude + 2, DiceScript.DiceLayerMask))
        {
            Debug.Log("Dice side could not be found. Found nothing");
            return Random.Range(1, 7);
        }
        if (!hit.collider.TryGetComponent(out DiceSide ds))
        {
            Debug.Log("Dice side could not be found. Found " + hit.collider.name);
        }
        else
        {
            return ds.GetSide();
        }
        // A hit without DiceSide also falls back to a random 1 to 6.
        return Random.Range(1, 7);
    }
}
