/*
 * Averages the latest values, up to the given capacity, in a fixed ring buffer whose oldest entry
 * is overwritten once it is full.
 */
namespace Elverex.AnyMap
{
    public class Smoother
    {
        private int _capacity;
        private double[] _values;
        private int _index;
        private bool _full;

        public Smoother(int capacity)
        {
            _values = new double[_capacity = capacity];
        }

        public void Add(double value)
        {
            // Wraps to slot zero after the last slot; for example, capacity 3 fed 1, 2, 3, 4
            // leaves [4, 2, 3], which averages to 3.
            _values[_index++] = value;

            if (_index == _capacity)
            {
                _full = true;
                _index = 0;
            }
        }

        public double GetValue()
        {
            double value = 0;
            int count = _full ? _capacity : _index;

            for (int i = 0; i < count; i++)
            {
                value += _values[i];
            }

            // When nothing has been added, count is zero and the result is NaN.
            return value / count;
        }
    }
}
