/*
 * Scores how well a sine wave fits the data, as root-mean-square error over samples strictly
 * within ±30000. The model uses offset x[0], amplitude |x[1]| and shift x[2], with one period
 * spanning the whole array. MinFunction stores the parameter count, 3 here.
 */
using System;

namespace DalmeVel {
    internal class FitSinFunction : MinFunction {

        private double[] data = null;
       
        public FitSinFunction(double[] data) : base(3) {
            this.data = data;
        }

        public override double Function(double[] x) {

            double sum = 0;
            int n = 0;

            for (int i = 0; i < this.data.Length; i++) {
                if (this.data[i] > -30000 && this.data[i] < 30000) {
                    double y_model = (x[0] + (Math.Abs(x[1]) * (Math.Sin(2.0 * Math.PI * ((i - x[2]) / (this.data.Length))))));
                    sum += Math.Pow((y_model - this.data[i]), 2.0);
                    n++;
                }
            }

            // With fewer than 25 usable samples the result is -1, which no computed
            // root-mean-square can equal.
            if (n < 25)
                return -1;

            return Math.Sqrt((sum / n));
        }
    }

    internal abstract class MinFunction {
        private int n;

        public abstract double Function(double[] x);

        public MinFunction(int n) {
            this.n = n;
        }

        public int GetN() {
            return this.n;
        }
    }
}
