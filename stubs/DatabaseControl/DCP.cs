// Stand-in for the database client and the game's server, not the service: the server's command sequences
// answer from a table of players kept in a file in the current folder.
using System.Collections;
using System.IO;
using System.Linq;

namespace DatabaseControl
{
    public static class DCP
    {
        private const string Path = "Players.txt";

        // the last value is the server's answer, after one frame
        public static IEnumerator RunCS(string database, string sequence, string[] inputs)
        {
            yield return null;
            // id, paid, score
            var players = (File.Exists(Path) ? File.ReadAllLines(Path) : new string[0]).Select(l => l.Split(',')).ToDictionary(p => p[0]);
            string answer = Answer(players.TryGetValue(inputs[0], out var player), player, sequence, inputs);
            if (answer == "success")
            {
                if (sequence == "AddNewPlayer") players[inputs[0]] = inputs;
                else if (sequence == "RemoveId") players.Remove(inputs[0]);
                else if (sequence == "SetPaid") player[1] = "1";
                else player[2] = inputs[1];
                File.WriteAllLines(Path, players.Values.Select(p => string.Join(",", p)));
            }
            yield return answer;
        }

        private static string Answer(bool known, string[] player, string sequence, string[] inputs)
        {
            switch (sequence)
            {
                case "AddNewPlayer": return known ? "error: id exist" : "success";
                case "FindId": return known ? player[1] + "," + player[2] : "id not found";
                case "GetScore": return known ? player[2] : "id not found";
                case "RemoveId": case "SetPaid": case "SetHighScore": return known ? "success" : "id not found";
                default: return "error: unknown command sequence " + sequence;
            }
        }
    }
}
