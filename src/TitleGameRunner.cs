/*
 * Replays computer-run 4-versus-4 matches in an endless loop. Each round, TitleRun builds a game
 * with MakeGame and passes it to Init. It gets the result of GameRunner.RunGame and attaches
 * handlers that destroy the views of removed entities and respawn champion views. It then waits on
 * ViewRoutine and calls ResetAll before the next round.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TitleGameRunner : GameView {
    void Start() {
        StartCoroutine(TitleRun());
    }

    IEnumerator TitleRun() {
        while (true) {

            IsPlay = true;

            yield return new WaitForSeconds(0.5f);

            var game = MakeGame();
            Init(game);

            var data = GameRunner.RunGame(game);
            Subscribe<RemoveEntityEvent>(e => {
                // Views are matched by entity name, so the removed view is the first whose
                // Info.Name equals e.Entity.
                var obj = EntityViews.Find(view => view.GetComponent<EntityView>().Info.Name == e.Entity);
                EntityViews.Remove(obj);
                Destroy(obj);
            });
            Subscribe<RespawnEvent>(e => {
                var obj = GetChampionView(e.Entity);
                StartCoroutine(RespawnRoutine(obj, e));
            });
            yield return ViewRoutine(data);

            yield return new WaitForSeconds(0.5f);
            ResetAll();
            yield return new WaitForSeconds(0.5f);
        }
    }

    Game MakeGame() {
        // Shuffles a copy so Config.Game.Champions keeps its order. The first four go to Blue and
        // the next four to Red, so at least eight champions are needed.
        var cs = new List<ChampionInfo>(Config.Game.Champions);
        RandomInterfaceExt.Shuffle(new UnityRandom(), cs);
        var cas = cs.Take(4).ToList();
        var cbs = cs.Skip(4).Take(4).ToList();
        var game = new Game(4, 1, 2, Config.Game, null, null, new RandomWrapper(Random.Range(0, 100000000)), true, new GameRule(), new Strategy(), new Strategy());
        for (var i = 0; i < 4; i++) {
            var stat = new AthleteStat() { Attack = ExpValue.ByStatValue(1), Defence = ExpValue.ByStatValue(1), Exp = new List<ChampionExp>() };
            // Each athlete gets stat value 1 for attack and defence, an empty name and no team.
            // IDs 0 to 3 repeat on each side.
            var athlete = new Athlete(false, stat) { ID = i, Name = "", Team = null, Look = new AthleteLooks(), Result = new PlayerResult(), Properties = new List<AthleteProperty>() };
            game.AddChampion(cas[i].Name, TeamType.Blue, athlete, false, new PatchData(cas[i].Name));
        }
        for (var i = 0; i < 4; i++) {
            var stat = new AthleteStat() { Attack = ExpValue.ByStatValue(1), Defence = ExpValue.ByStatValue(1), Exp = new List<ChampionExp>() };
            var athlete = new Athlete(false, stat) { ID = i, Name = "", Team = null, Look = new AthleteLooks(), Result = new PlayerResult(), Properties = new List<AthleteProperty>() };
            game.AddChampion(cbs[i].Name, TeamType.Red, athlete, false, new PatchData(cbs[i].Name));
        }
        return game;
    }
}
