using UnityEngine;

/// <summary>
/// Walks a unit along the stage path: the player's units through the Points to EndPoint, enemies
/// through the Points in reverse to StartPoint.
/// </summary>
public class SceneItemWalkHelperCtrl : MonoBehaviour
{
    public System.Action<int> OnReachedTrench;
    public System.Action OnReachedGuardPosition;

    public float guardPositionX;

    private SceneItemBaseCtrl _parent;
    private bool _isWalking;
    // Counts along the unit's own direction; Points.Length stands for the far StartPoint or EndPoint.
    private int _nextStep;

    public void SetParent(SceneItemBaseCtrl parent)
    {
        this._parent = parent;
        _isWalking = false;
        guardPositionX = float.NegativeInfinity;
        OnReachedTrench = null;
        OnReachedGuardPosition = null;
    }

    public void StartWalk()
    {
        if(!_parent.itemData.isWalkable || _isWalking)
        {
            return;
        }

        // The walk goes on after the last point the unit stands on or has passed, so a trench it
        // leaves is not entered again.
        var waypoints = SceneController.instance.stage.WaypointsHelper;
        var lastPoint = waypoints.PositionToPointIndex(_parent.GetPosition(), _parent.isEnemy);
        _nextStep = lastPoint == -1 ? 0 : (_parent.isEnemy ? waypoints.Points.Length - lastPoint : lastPoint + 1);

        _isWalking = true;
        _parent.RenderHelper.SetState(Data.State.WALK);
    }

    public void StopWalk()
    {
        _isWalking = false;
        _parent.RenderHelper.SetState(Data.State.IDLE);
    }

    public void Unload()
    {
        _isWalking = false;
    }

    public void Update()
    {
        if(!_isWalking || SceneController.instance.isPaused || SceneController.instance.warEnded)
        {
            return;
        }

        // Only a player's unit that walks to a guard spot has this handler; it is raised once until
        // a new spot is assigned.
        var guarding = OnReachedGuardPosition != null && !_parent.guardPositionReached;
        if(guarding && _parent.currentPositionX >= guardPositionX)
        {
            OnReachedGuardPosition();
            return;
        }

        var stage = SceneController.instance.stage;
        var waypoints = stage.WaypointsHelper;
        var count = waypoints.Points.Length;
        var pointIndex = _parent.isEnemy ? count - 1 - _nextStep : _nextStep;
        var pointX = _nextStep < count ? waypoints.Points[pointIndex].position.x : (_parent.isEnemy ? waypoints.StartPoint : waypoints.EndPoint).position.x;

        var position = _parent.GetPosition();
        var targetX = guarding && guardPositionX < pointX ? guardPositionX : pointX;
        position.x = Mathf.MoveTowards(position.x, targetX, _parent.itemData.speed * Time.deltaTime);
        _parent.SetPosition(position);

        if(position.x != pointX)
        {
            return;
        }

        if(_nextStep == count)
        {
            if(_parent.isEnemy)
                SceneController.instance.Defeated();
            else
                SceneController.instance.Victory();
            return;
        }

        _nextStep++;
        var trenchIndex = waypoints.PointToTrenchIndex(pointIndex);
        if(trenchIndex != -1 && OnReachedTrench != null && !(_parent.isEnemy ? stage.IsTrenchOpenEnemy(trenchIndex) : stage.IsTrenchOpen(trenchIndex)))
        {
            OnReachedTrench(trenchIndex);
        }
    }
}
