namespace PyroTechnix
{
    public enum PrimitiveType
    {
        // >> Represents basic primitive meshes that can be scaled to form explosion attack
        Sphere,
        Cone,
        Cylinder,
        Torus,
        Box
    }
}
