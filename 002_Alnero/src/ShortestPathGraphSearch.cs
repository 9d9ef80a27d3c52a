using System.Collections.Generic;

/// <summary>
/// What a ShortestPathGraphSearch searches: the actions possible in a state, the state an action
/// leads to, the cost of a step and an estimate of the cost left, which must not be more than the
/// real one.
/// </summary>
public interface IShortestPath<TState, TAction>
{
	float Heuristic(TState fromLocation, TState toLocation);
	List<TAction> Expand(TState state);
	float ActualCost(TState fromLocation, TState toLocation);
	TState ApplyAction(TState state, TAction action);
}

/// <summary>
/// A* search over the states an IShortestPath describes. States are told apart by Equals and
/// GetHashCode.
/// </summary>
public class ShortestPathGraphSearch<TState, TAction>
{
	private IShortestPath<TState, TAction> info;

	public ShortestPathGraphSearch(IShortestPath<TState, TAction> info)
	{
		this.info = info;
	}

	/// <summary>
	/// The actions that lead from fromState to toState along a cheapest way, in order: empty when
	/// the two are the same, null when toState cannot be reached. The search ends when every state
	/// reachable from fromState has been tried, so Expand must offer a finite set.
	/// </summary>
	public List<TAction> GetShortestPath(TState fromState, TState toState)
	{
		PriorityQueue<float, TState> open = new PriorityQueue<float, TState>();
		Dictionary<TState, float> cost = new Dictionary<TState, float>();
		// For each state reached: the state before it and the action taken there.
		Dictionary<TState, KeyValuePair<TState, TAction>> cameFrom = new Dictionary<TState, KeyValuePair<TState, TAction>>();
		HashSet<TState> closed = new HashSet<TState>();

		cost[fromState] = 0.0f;
		open.Enqueue(fromState, info.Heuristic(fromState, toState));
		while (!open.IsEmpty)
		{
			TState state = open.Dequeue();
			// A state is queued again when a cheaper way to it turns up; only its first turn counts.
			if (!closed.Add(state))
			{
				continue;
			}
			if (state.Equals(toState))
			{
				List<TAction> path = new List<TAction>();
				KeyValuePair<TState, TAction> step;
				while (cameFrom.TryGetValue(state, out step))
				{
					path.Insert(0, step.Value);
					state = step.Key;
				}
				return path;
			}
			foreach (TAction action in info.Expand(state))
			{
				TState next = info.ApplyAction(state, action);
				float nextCost = cost[state] + info.ActualCost(state, next);
				float knownCost;
				if (closed.Contains(next) || (cost.TryGetValue(next, out knownCost) && knownCost <= nextCost))
				{
					continue;
				}
				cost[next] = nextCost;
				cameFrom[next] = new KeyValuePair<TState, TAction>(state, action);
				open.Enqueue(next, nextCost + info.Heuristic(next, toState));
			}
		}
		return null;
	}
}
