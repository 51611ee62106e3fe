/*
 * Handles property training. OnPropertyTrainingStart checks the request's slot index, the team
 * that owns the athlete and the player's gold. It then calls CreateProperties, which charges the
 * cost, spends one activity, rerolls the athlete's properties and broadcasts both changes before
 * the result is sent back to the requester. MentalProgress also calls CreateProperties directly
 * when no networked game is active.
 */
using System.Collections.Generic;
using UnityEngine;

using Syvovan;
using Syvovan.UI;

public class MentalHandler
{
    public static List<AthleteProperty> CreateProperties(Athlete athlete, int index)
    {
        int id = athlete.Team.ID;
        var config = Store.Global.Config.PropertyTraining;
        // Index 3 rerolls every property and charges AllChangeCost; indexes 0 to 2 target one slot
        // and charge SingleChangeCost.
        int cost = (index == 3) ?
            config.AllChangeCost : config.SingleChangeCost;
        var today = Store.Global.Get<TodayData>(id);
        // No gold check happens here, so the callers must check the balance first.
        today.AddGold(-cost);
        today.RemainActivity--;
        NetworkHandler.Instance.BroadcastToClient<SyncDailyActionPacket>(new SyncDailyActionPacket()
        {
            ID = athlete.Team.ID,
            RemainActivity = today.RemainActivity,
            RemainSimulation = today.RemainSimulation,
            StreamingCount = today.StreamingCount
        }, false);

        // Works on a copy, so athlete.Properties is not touched until the finished list is
        // assigned below.
        var properties = new List<AthleteProperty>(athlete.Properties);
        if (index == 3)
        {
            properties = config.Property.CreateProperties();
        }
        else
        {
            // An index past the end fills an empty slot by appending. For example, with two
            // properties, index 2 appends one property created from the current list, and a null
            // result leaves the list as it was.
            if (index >= properties.Count)
            {
                var add = config.Property.CreateProperty(athlete.Properties);
                if (add != null)
                {
                    properties.Add(add);
                }
            }
            else
            {
                // The property being replaced is left out of the list given to CreateProperty, and
                // a null result keeps the old property.
                var now = new List<AthleteProperty>(athlete.Properties);
                now.RemoveAt(index);
                var change = config.Property.CreateProperty(now);
                if (change != null)
                {
                    properties[index] = change;
                }
            }
        }

        athlete.Properties = properties;

        NetworkHandler.Instance.BroadcastToClient<SyncAthletePropertyPacket>(new SyncAthletePropertyPacket()
        {
            ID = athlete.ID,
            Properties = properties
        }, true);

        return properties;
    }

    [SubscribePacket]
    public static void OnPropertyTrainingStart(PropertyTrainingStartPacket packet)
    {
        // Rejects any index outside 0 to 3 before anything is charged.
        if (packet.Index < 0 || packet.Index > 3)
        {
            return;
        }

        var info = Store.Global.Get<Athlete>(packet.ID);
        // A missing athlete or team gives a null ID, which fails this comparison, so only the
        // owning player's request goes through.
        if (info?.Team?.ID != packet.PlayerIndex)
        {
            return;
        }

        int id = info.Team.ID;

        var config = Store.Global.Config.PropertyTraining;
        int cost = (packet.Index == 3) ?
            config.AllChangeCost : config.SingleChangeCost;

        var today = Store.Global.Get<TodayData>(id);
        if (today.Gold < cost)
        {
            return;
        }
        
        // The result goes only to the requesting player, whose MentalProgress popup waits for it.
        var properties = CreateProperties(info, packet.Index);

        NetworkHandler.Instance.SendToPlayer<PropertyTrainingResultPacket>(packet.PlayerIndex,
            new PropertyTrainingResultPacket()
            {
                Properties = properties
            });
    }
}
