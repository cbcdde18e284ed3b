// Stand-in for the realm server and its client library: the realm is a file (see README.md) and
// deliveries are printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GarnoNia.Nirvana
{
  public class Session
  {
    string realm;

    public Session(string realmName)
    {
      realm = realmName;
    }

    public DataGroups DataGroups { get; } = new DataGroups();
    public string Subject { get; } = Environment.UserName;

    public void Initialize()
    {
      var lines = File.ReadAllLines(realm).Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(w => w.Length > 0).ToArray();
      DataGroups.Root = new DataGroup(DataGroups, lines.First());
      DataGroups.Root.Children.AddRange(lines.Skip(1).Select(w => new DataGroup(DataGroups, w)));
    }

    public void Dispose()
    {
    }
  }

  public class DataGroups
  {
    public bool EnableAdmin { get; set; }
    public DataGroup Root { get; internal set; }

    public Batch CreateBatch(string[] groupNames)
    {
      return new Batch(Root, groupNames ?? new string[0]);
    }
  }

  public class DataGroup
  {
    DataGroups owner;
    List<string> publishers = new List<string>();

    internal DataGroup(DataGroups owner, string[] words)
    {
      this.owner = owner;
      Name = words[0];
      Streams = words.Skip(1).ToList();
    }

    public string Name { get; }
    public List<DataGroup> Children { get; } = new List<DataGroup>();
    public List<string> Streams { get; }

    public void AddPublisher(string subject)
    {
      AddOnce(publishers, subject);
    }

    public void AddStream(string stream)
    {
      AddOnce(Streams, stream);
    }

    void AddOnce(List<string> list, string item)
    {
      if(!owner.EnableAdmin)
      {
        throw new InvalidOperationException("admin is not enabled");
      }
      if(!list.Contains(item))
      {
        list.Add(item);
      }
    }
  }

  public class Batch
  {
    DataGroup root;
    string[] groups;
    List<(string Group, Message Message)> queue = new List<(string, Message)>();

    internal Batch(DataGroup root, string[] groups)
    {
      this.root = root;
      this.groups = groups;
    }

    public void Send(Message message)
    {
      queue.AddRange(groups.Select(g => (g, message)));
    }

    public void Send(string group, Message message)
    {
      queue.Add((group, message));
    }

    public void Execute(bool clear)
    {
      foreach(var (group, message) in queue)
      {
        foreach(var stream in root.Children.Single(c => c.Name == group).Streams)
        {
          Console.WriteLine(stream + " <- " + group + ": " + message.Tag);
        }
      }
      if(clear)
      {
        queue.Clear();
      }
    }
  }

  public class Message
  {
    internal string Tag;

    public Message(string tag, byte[] data)
    {
      Tag = tag;
    }
  }
}
