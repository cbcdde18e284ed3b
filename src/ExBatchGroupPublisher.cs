/*
 * Sample console program that opens a session on a realm and links the root data group's streams
 * and the session subject to each child group. It then sends batched messages to the child groups
 * in rounds until the user types "q" or input ends. The second argument chooses between one shared
 * message per round for all groups and a separate message for each group.
 */
using GarnoNia.Nirvana;
using System;
using System.Linq;

namespace GarnoNia.Nirvana.Samples
{
  class ExBatchGroupPublisher
  {
    string rName;

    public ExBatchGroupPublisher(string[] args)
    {
      // bool.Parse throws unless the second argument is text such as "true" or "false".
      if(args.Length < 2)
      {
        Console.WriteLine("realm name and flag indicating whether to broadcast same event to all groups required");
        Environment.Exit(2);
      }
      this.rName = args[0];
      bool broadcastToAll = bool.Parse(args[1]);

      start(broadcastToAll);
    }

    void start(bool broadcastToAll)
    {
      var s = new Session(rName);
      s.DataGroups.EnableAdmin = true;
      s.Initialize();
      Console.WriteLine("Initialized...");

      var root = s.DataGroups.Root;
      var children = root.Children.ToArray();
      var groupNames = (from d in children select d.Name).ToArray();

      // If the root has no streams, no child gets a publisher or stream here.
      foreach(var stream in root.Streams)
      {
        foreach(var c in children)
        {
          c.AddPublisher(s.Subject);
          c.AddStream(stream);
        }
      }

      if(broadcastToAll)
      {
        // The batch is bound to every child group name, so the single Send goes to all of them.
        var batch = s.DataGroups.CreateBatch(groupNames);

        int i = 0;
        do
        {
          var content = "Message: " + i;
          batch.Send(new Message(content, new byte[0]));
          Console.WriteLine("Sent Message : " + content);
          i++;
          // Each round's messages are executed before the program waits for input. Null input from
          // a closed console counts as "q", which ends the loop.
          batch.Execute(true);
        } while(!(Console.ReadLine() ?? "q").Equals("q"));
      }
      else
      {
        // With no group list, each Send names its target group. Round 0 for children A and B sends
        // "A : 0" and "B : 0".
        var batch = s.DataGroups.CreateBatch(null);
        int i = 0;
        do
        {
          for(int j = 0; j < groupNames.Length; j++)
          {
            var content = groupNames[j] + " : " + i;
            batch.Send(groupNames[j], new Message(content, new byte[0]));
            Console.WriteLine("Sent Message : " + content);
          }
          i++;
          batch.Execute(true);
        } while(!(Console.ReadLine() ?? "q").Equals("q"));
      }

      s.Dispose();
    }
    
    static void Main(string[] args)
    {
      new ExBatchGroupPublisher(args);
    }
  }
}
