// Stand-in for the CNTK toolkit, which no registry serves, with only the members that the level
// pack (CCNet) and the game (Assembly-CSharp) call. Its model is the plainest linear one: a model
// file holds one line per input, the input's name followed by one weight per input value, and the
// one output is the weighted sum of all inputs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace CNTK
{
    public class DeviceDescriptor
    {
        public static DeviceDescriptor CPUDevice { get; } = new DeviceDescriptor();
    }

    public class NDShape
    {
        public int TotalSize;

        public NDShape(int iTotalSize)
        {
            TotalSize = iTotalSize;
        }
    }

    public class Variable
    {
        public string Name { get; }
        public NDShape Shape { get; }
        internal List<float> Weights;

        internal Variable(string iName, List<float> iWeights)
        {
            Name = iName;
            Weights = iWeights;
            Shape = new NDShape(iWeights.Count);
        }
    }

    public class Value : IDisposable
    {
        internal List<float> Data;

        Value(List<float> iData)
        {
            Data = iData;
        }

        public static Value CreateBatch<T>(NDShape iShape, IEnumerable<T> iData, DeviceDescriptor iDevice, bool iReadOnly = false)
        {
            List<float> Data = iData.Select(CurrValue => Convert.ToSingle(CurrValue, CultureInfo.InvariantCulture)).ToList();
            if (Data.Count != iShape.TotalSize)
                throw new ArgumentException("The batch holds " + Data.Count + " values, the shape " + iShape.TotalSize + ".");
            return new Value(Data);
        }

        internal static Value FromSum(float iSum)
        {
            return new Value(new List<float> { iSum });
        }

        // The stand-in holds no native memory; a disposed value drops its data.
        public void Dispose()
        {
            Data = null;
        }

        public void CopyVariableValueTo(Variable iVariable, List<List<float>> iSequences)
        {
            iSequences.Clear();
            iSequences.Add(new List<float>(Data));
        }
    }

    public class Function
    {
        public IList<Variable> Arguments { get; }
        public Variable Output { get; }

        Function(IList<Variable> iArguments)
        {
            Arguments = iArguments;
            Output = new Variable("Output", new List<float> { 1 });
        }

        // A missing file throws FileNotFoundException, as File.ReadAllLines does.
        public static Function LoadModel(string iModelFile)
        {
            List<Variable> Inputs = new List<Variable>();
            foreach (string Line in File.ReadAllLines(iModelFile))
            {
                string[] Words = Line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (Words.Length > 0)
                    Inputs.Add(new Variable(Words[0], Words.Skip(1).Select(Word => float.Parse(Word, CultureInfo.InvariantCulture)).ToList()));
            }
            return new Function(Inputs);
        }

        public void Evaluate(IDictionary<Variable, Value> iInputs, IDictionary<Variable, Value> iOutputs, DeviceDescriptor iDevice)
        {
            float Sum = 0;
            foreach (Variable Input in Arguments)
            {
                List<float> Data = iInputs[Input].Data;
                for (int i = 0; i < Input.Weights.Count; i++)
                    Sum += Input.Weights[i] * Data[i];
            }
            iOutputs[Output] = Value.FromSum(Sum);
        }
    }
}
