/*
 * Moves a position with the pointer. DragStart stores the pointer's distance from the last dragged
 * position, and each Drag while active moves the position to keep that distance. For example, last
 * position 10 and DragStart at 15 store 5, so Drag to 20 gives 15. Calls go DragStart, then Drag,
 * then DragEnd.
 */
namespace TALMEVIO.PersonalPrint.Service.Services.UI;

public class Draggable : IDraggable
{
    private double _x, _y;
    private bool _active;
    
    private double _iniX, _iniY;
    private double _offX, _offY;

    double IDraggable.X
    {
        get => _x;
        set => _x = value;
    }

    double IDraggable.Y
    {
        get => _y;
        set => _y = value;
    }

    bool IDraggable.Active
    {
        get => _active;
        set => _active = value;
    }

    public void DragStart(double x, double y)
    {
	    _iniX = x - _offX;
	    _iniY = y - _offY;
	    
	    _active = true;
    }

    public void Drag(double x, double y)
    {
        if (_active)
        {
            _x = x - _iniX;
            _y = y - _iniY;

            _offX = _x;
            _offY = _y;
        }
    }

    public void DragEnd()
    {
        _iniX = _x;
        _iniY = _y;
        _active = false;
    }
}
