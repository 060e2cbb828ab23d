namespace JALNERO { public class Placeholder {} }
