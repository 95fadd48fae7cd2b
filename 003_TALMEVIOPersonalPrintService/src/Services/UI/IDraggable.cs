/*
 * Position and active flag of a draggable item, with start, move and end callbacks that take
 * coordinates.
 */
namespace TALMEVIO.PersonalPrint.Service.Services.UI
{
    public interface IDraggable
    {
        double X { get; set; }
        double Y { get; set; }
        bool Active { get; set; }
        void DragStart(double x, double y);
        void Drag(double x, double y);
        void DragEnd();
    }
}
