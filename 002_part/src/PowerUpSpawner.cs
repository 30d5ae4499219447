/*
 * Spawns at most one item per enable, chosen by the game manager's flags in the order goal, coin,
 * crane, power-up. Each non-goal spawn calls the manager's matching switch method. The first
 * OnEnable spawns nothing, and disabling destroys whatever was spawned.
 */
using UnityEngine;

public class PowerUpSpawner : MonoBehaviour
{
    public bool disableSpawner = false;
    public GameObject spawnedItem;
    bool firstEnable = true;

    public void OnEnable()
    {
        if (disableSpawner)
        {
            return;
        }

        // The first activation is skipped, so only later re-enables spawn an item.
        if (firstEnable)
        {
            firstEnable = false;
        }
        else
        {
            SpawnPowerUp();
        }
    }

    public void OnDisable()
    {
        if (spawnedItem)
        {
            Destroy(spawnedItem);
        }
    }

    public void SpawnPowerUp()
    {

        // Goal wins over every other flag and, unlike the others, calls no switch method.
        if (AiGameManager.Instance.shouldSpawnGoal == true)
        {
            spawnedItem = Instantiate(ItemManager.Instance.goalObj, transform.position, transform.rotation) as GameObject;
        }
        //If no goal Then either a coin, or crane, or pattern of such up to challenge. This is set up by the Trackmanager.
        else if (AiGameManager.Instance.shouldSpawnCoin == true)
        {
            spawnedItem = 	Instantiate(ItemManager.Instance.coinObj, transform.position, transform.rotation) as GameObject;
            AiGameManager.Instance.CoinSwitch();

        }
        else if (AiGameManager.Instance.shouldSpawnCrane == true)
        {
            spawnedItem = Instantiate(ItemManager.Instance.craneObj, transform.position, transform.rotation) as GameObject;
            AiGameManager.Instance.CraneSwitch();
        }
        else if (AiGameManager.Instance.shouldSpawnPowerUp == true)
        {
            // Spawns whichever power-up prefab the game manager currently holds.
            spawnedItem = Instantiate(AiGameManager.Instance.currentPowerUp, transform.position, transform.rotation) as GameObject;
            AiGameManager.Instance.PowerUpSwitch();
        }
    }
}
